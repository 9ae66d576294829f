


/*
 * Keeps a fixed pair of service menu buttons that act as a single-choice tab bar. The constructor
 * puts both buttons in one list and sends every button click to one handler. That handler clears
 * all selections, marks the clicked button and raises MenuSelected with its content string, which
 * ServiceViewModel looks up as a menu key. Open marks the "03" button as selected only the first
 * time it runs.
 */
namespace Tone.UI.MAUI.ViewModels.Service;
using Tone.UI.MAUI.ViewModels.Service.Controls;


public class MenuNavigationViewModel :  MenuViewModel
{
    private List<MenuButtonViewModel> _menuButtons = new List<MenuButtonViewModel>();
    private List<MenuButtonViewModel> mMenuButtons
    {
        get => _menuButtons;
        set { if (Equals(_menuButtons, value)) return; _menuButtons = value; OnPropertyChanged(); }
    }

    private MenuButtonViewModel _touch03ServiceMenuButton;
    public MenuButtonViewModel Touch03ServiceMenuButton
    {
        get => _touch03ServiceMenuButton;
        set { if (Equals(_touch03ServiceMenuButton, value)) return; _touch03ServiceMenuButton = value; OnPropertyChanged(); }
    }

    private MenuButtonViewModel _touch04ServiceMenuButton;
    public MenuButtonViewModel Touch04ServiceMenuButton
    {
        get => _touch04ServiceMenuButton;
        set { if (Equals(_touch04ServiceMenuButton, value)) return; _touch04ServiceMenuButton = value; OnPropertyChanged(); }
    }


    /// <summary>
    /// Lets Open pre-select the first button exactly once, so later opens keep whichever button the
    /// user chose last.
    /// </summary>
    private bool mIsFirstOpen = true;


    public event Action<String> MenuSelected = (string selectedMenu) => { };
    public event Action<string> MenuUnselected = (string unselectedMenu) => { };


    public MenuNavigationViewModel()
    {
        Touch03ServiceMenuButton = new MenuButtonViewModel("03", false);
        mMenuButtons.Add(Touch03ServiceMenuButton);
        Touch04ServiceMenuButton = new MenuButtonViewModel("04", false);
        mMenuButtons.Add(Touch04ServiceMenuButton);

        foreach(var menuButton in mMenuButtons)
        {
            menuButton.Clicked += MenuButtonClicked;
        }
    }


    public override void Open()
    {
        IsOpen = true;
        if (mIsFirstOpen)
        {
            // Only the selection flag is set here and MenuSelected is not raised, so a listener
            // must already be showing the matching menu.
            Touch03ServiceMenuButton.IsSelected = true;
            mIsFirstOpen = false;
        }
    }
    public override void Close()
    {
        IsOpen = false;
    }

    public override void Collapse()
    {
        IsOpen = false;
    }


    public void UnselectAll()
    {
        foreach (var button in mMenuButtons)
        {
            button.IsSelected = false;
        }
    }


    private void MenuButtonClicked(MenuButtonViewModel menuButton)
    {
        // Clearing every button before marking the clicked one keeps at most one button selected,
        // including when the already selected button is clicked again.
        foreach (var button in mMenuButtons)
        {
            button.IsSelected = false;
        }
        menuButton.IsSelected = true;

        // Raised on every click, even a repeat click on the current button, so listeners must
        // tolerate reselecting the same menu.
        MenuSelected.Invoke(menuButton.Content);
    }
}
