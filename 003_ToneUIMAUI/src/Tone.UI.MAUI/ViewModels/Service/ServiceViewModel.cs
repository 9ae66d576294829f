/*
 * Hosts the service screen: a navigation bar plus one service menu per machine type, kept in a
 * dictionary under the keys "03" and "04". The constructor subscribes to the navigation's
 * selection events, builds both menus and opens only the "03" menu, which matches the button the
 * navigation selects on its first Open. When a navigation button is chosen, its string is looked
 * up in the dictionary, every menu is closed and the chosen one is opened. A password input view
 * model is created alongside.
 */
using Tone.Machine.New;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Service.Controls;
using Tone.UI.MAUI.ViewModels.Service.Touch03;
using Tone.UI.MAUI.ViewModels.Service.Touch04;


namespace Tone.UI.MAUI.ViewModels.Service;


public class ServiceViewModel : MenuViewModel
{
    /// <summary>
    /// Maps navigation strings to menus; both selection handlers ignore any string that has no
    /// entry here.
    /// </summary>
    private Dictionary<string, MenuViewModel> _menus = new Dictionary<string, MenuViewModel>();
    private Dictionary<string, MenuViewModel> mMenus
    {
        get => _menus;
        set { if (Equals(_menus, value)) return; _menus = value; OnPropertyChanged(); }
    }

    private MenuNavigationViewModel _menuNavigation;
    public MenuNavigationViewModel MenuNavigation
    {
        get => _menuNavigation;
        set { if (Equals(_menuNavigation, value)) return; _menuNavigation = value; OnPropertyChanged(); }
    }

    private Touch03ServiceMenuViewModel _touch03ServiceMenu;
    public Touch03ServiceMenuViewModel Touch03ServiceMenu
    {
        get => _touch03ServiceMenu;
        set { if (Equals(_touch03ServiceMenu, value)) return; _touch03ServiceMenu = value; OnPropertyChanged(); }
    }

    private Touch04ServiceMenuViewModel _touch04ServiceMenu;
    public Touch04ServiceMenuViewModel Touch04ServiceMenu
    {
        get => _touch04ServiceMenu;
        set { if (Equals(_touch04ServiceMenu, value)) return; _touch04ServiceMenu = value; OnPropertyChanged(); }
    }


    private PasswordInputViewModel _passwordInput;
    public PasswordInputViewModel PasswordInput
    {
        get => _passwordInput;
        set { if (Equals(_passwordInput, value)) return; _passwordInput = value; OnPropertyChanged(); }
    }

    public ServiceViewModel(Touch03MachineManager touch03MachineManager, MachineListViewModel touch03MachineList,
        Touch04MachineManager touch04MachineManager, MachineListViewModel touch04MachineList)
    {
        MenuNavigation = new MenuNavigationViewModel();
        MenuNavigation.MenuSelected += MenuButtonSelected;
        MenuNavigation.MenuUnselected += MenuButtonUnselected;

        Touch03ServiceMenu = new Touch03ServiceMenuViewModel(touch03MachineManager, touch03MachineList);
        // Opened up front because the navigation selects its "03" button on first Open without
        // raising MenuSelected, so no handler would open this menu then.
        Touch03ServiceMenu.Open();
        mMenus["03"] = Touch03ServiceMenu;

        Touch04ServiceMenu = new Touch04ServiceMenuViewModel(touch04MachineManager, touch04MachineList);
        // Left closed until the navigation reports "04" as selected.
        mMenus["04"] = Touch04ServiceMenu;

        PasswordInput = new PasswordInputViewModel();
    }


    public override void Open() 
    {
        IsOpen = true;
        // The navigation only auto-selects its first button on its own first Open, so reopening
        // this screen keeps the last chosen tab.
        MenuNavigation.Open();
    }
    public override void Close() 
    { 
        // Only this view model's flag changes here; the inner service menus keep their own open
        // state for the next Open.
        IsOpen = false;
    }
    public override void Collapse()
    {
        IsOpen = false;
    }


    private void MenuButtonSelected(string menu)
    {
        if (mMenus.ContainsKey(menu))
        {
            // Closing every entry, the target included, before opening the target leaves exactly
            // one menu open: selecting "04" closes "03" and then opens "04".
            foreach (var kvp in mMenus)
            {
                kvp.Value.Close();
            }
            mMenus[menu].Open();
        }
    }

    private void MenuButtonUnselected(string menu)
    {
        // Closes just the named menu and opens nothing in its place.
        if (mMenus.ContainsKey(menu))
        {
            mMenus[menu].Close();
        }
    }
}
