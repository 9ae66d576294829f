/*
 * Builds a row of menu buttons from a list of names and keeps at most one of them selected. A
 * click clears every button, selects the clicked one and raises MenuSelected with its Content.
 * SelectFirst, SelectLast and UnselectAll change selection state without raising any event.
 */
using System;
using System.Collections.Generic;
namespace Tone.UI.MAUI.ViewModels.Bases.RecipeSelection
{
    public class RecipeSelectionNavigationViewModel : BaseViewModel
    {
        #region Events
        public event Action<string> MenuSelected = (string selectedMenu) => { };
        public event Action<string> MenuUnselected = (string unselectedMenu) => { };
        #endregion
        #region Properties

        private List<RecipeSelectionMenuButtonViewModel> mMenuButtons { get; set; } = new List<RecipeSelectionMenuButtonViewModel>();

        private RecipeSelectionMenuButtonViewModel[] _MenuButtons; 
        public RecipeSelectionMenuButtonViewModel[] MenuButtons
        {
            get { return _MenuButtons; }
            set
            {
                if (object.Equals(MenuButtons, value)) return;
                _MenuButtons = value;
                OnPropertyChanged(nameof(MenuButtons));
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// This control allows the user to navigate by selecting a menu item.
        /// </summary>
        /// <param name="menuNames"> Specify the menu option names</param>
        public RecipeSelectionNavigationViewModel(string[] menuNames)
        {
            // One button is created per name, in the given order, and each starts unselected. An
            // empty array yields no buttons.
            MenuButtons = new RecipeSelectionMenuButtonViewModel[menuNames.Length];
            for (int i = 0; i < menuNames.Length; i++)
            {
                MenuButtons[i] = new RecipeSelectionMenuButtonViewModel(menuNames[i], false);
                MenuButtons[i].Clicked += MenuButtonClicked;
                mMenuButtons.Add(MenuButtons[i]);
            }
        }

        #endregion
        #region Functions

        /// <summary>
        /// Selects index 0 and clears the rest. With no buttons the loop does nothing, and with one
        /// button SelectFirst and SelectLast behave the same.
        /// </summary>
        public void SelectFirst()
        {
            for (int i = 0; i < MenuButtons.Length; i++)
            {
                if (i == 0)
                {
                    MenuButtons[i].IsSelected = true;
                }
                else
                {
                    MenuButtons[i].IsSelected = false;
                }
            }
        }
        /// <summary>
        /// For example, with three buttons only index 2 ends up selected.
        /// </summary>
        public void SelectLast()
        {
            for (int i = 0; i < MenuButtons.Length; i++)
            {
                if (i == MenuButtons.Length - 1)
                {
                    MenuButtons[i].IsSelected = true;
                }
                else
                {
                    MenuButtons[i].IsSelected = false;
                }
            }
        }
        public void UnselectAll()
        {
            foreach (var button in mMenuButtons)
            {
                button.IsSelected = false;
            }
        }
        /// <summary>
        /// Every button is cleared before the clicked one is selected, so a click keeps exactly one
        /// selected. MenuSelected is raised even when the clicked button was already selected.
        /// </summary>
        private void MenuButtonClicked(RecipeSelectionMenuButtonViewModel menuButton)
        {
            foreach (var button in mMenuButtons)
            {
                button.IsSelected = false;
            }
            menuButton.IsSelected = true;
            MenuSelected(menuButton.Content);
        }

        #endregion
    }
}
