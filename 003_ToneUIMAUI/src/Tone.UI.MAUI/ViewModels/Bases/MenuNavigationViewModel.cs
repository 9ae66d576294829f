/*
 * Builds one selection button per menu name and listens to each button's clicks. A click that
 * leaves its button selected unselects every other button and raises MenuSelected. A click that
 * leaves it unselected raises MenuUnselected. Open, Close and Collapse only set IsOpen.
 */
using System;

namespace Tone.UI.MAUI.ViewModels.Bases;

/// <summary>
/// The menu buttons at the side of a machine tab: selecting a button selects its menu, unselecting it goes back.
/// </summary>
public class MenuNavigationViewModel : MenuViewModel
{
    /// <summary>
    /// The empty default handlers let both events be raised without a null check.
    /// </summary>
    public event Action<string> MenuSelected = (string selectedMenu) => { };
    public event Action<string> MenuUnselected = (string unselectedMenu) => { };

    private MenuButtonViewModel[] mMenuButtons;
    public MenuButtonViewModel[] MenuButtons
    {
        get => mMenuButtons;
        set { if (Equals(mMenuButtons, value)) return; mMenuButtons = value; OnPropertyChanged(); }
    }

    public MenuNavigationViewModel(params string[] menuNames)
    {
        MenuButtons = new MenuButtonViewModel[menuNames.Length];
        for (int i = 0; i < menuNames.Length; i++)
        {
            MenuButtons[i] = new MenuButtonViewModel(menuNames[i]);
            MenuButtons[i].Clicked += MenuButtonClicked;
        }
    }

    public override void Open()
    {
        IsOpen = true;
    }

    public override void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// The same as Close here: the menu is only hidden.
    /// </summary>
    public override void Collapse()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Changes only the buttons' state and raises neither event.
    /// </summary>
    public void UnselectAll()
    {
        foreach (var button in MenuButtons)
        {
            button.IsSelected = false;
        }
    }

    /// <summary>
    /// Reads the state the button holds when it raises Clicked. Selection is exclusive: at most one
    /// button stays selected after a selecting click.
    /// </summary>
    private void MenuButtonClicked(SelectionButtonViewModel menuButton)
    {
        if (!menuButton.IsSelected)
        {
            MenuUnselected(menuButton.Content);
            return;
        }

        foreach (var button in MenuButtons)
        {
            button.IsSelected = ReferenceEquals(button, menuButton);
        }
        MenuSelected(menuButton.Content);
    }
}
