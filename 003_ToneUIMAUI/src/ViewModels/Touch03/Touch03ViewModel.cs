/*
 * Builds and coordinates the Touch03 screen. Setup creates one shared loader, saver and path
 * service and hands them to the advanced, freestyle and set managers. The constructor then wires
 * these managers into the recipe menus, the set menus and the machine menu. The three recipe menus
 * are registered in mMenus under the names given to MenuNavigation. Selecting or unselecting a
 * navigation button opens or closes one of those menus while hiding or showing the machine menu.
 * Open returns everything to the machine-menu view and refreshes the button labels and menu keys
 * from the current language.
 */
namespace Tone.UI.MAUI
{
    using System.Collections.Generic;
    using Microsoft.Maui.Graphics;
    using Tone.Machine.New;
    using Tone.Recipe.Database;
    using Tone.Recipe.Database.Advanced;
    using Tone.Recipe.Database.Bases.Touch03;
    using Tone.Recipe.Database.Freestyle;
    using Tone.Recipe.Database.Set;
    using Tone.Recipe.Creation.Freestyle.Touch03;
    using Tone.Recipe.Models;
    using System.Collections.ObjectModel;
    using Tone.Recipe.Services;
    using Tone.Recipe.Values;
    using Tone.Recipe.Values.Touch03;
    using Tone.UI.MAUI.Services.Settings;
    using Tone.UI.MAUI.ViewModels.Bases;
    using Tone.UI.MAUI.ViewModels.Bases.Machine;
    using Tone.UI.MAUI.ViewModels.Touch03.AdvancedMenu;
    using Tone.UI.MAUI.ViewModels.Touch03.MachineMenu;
    using Tone.UI.MAUI.ViewModels.Touch03.RecipeSelection;

    /// <summary>
    /// Viewmodel for the touch03 view.
    /// </summary>
    public class Touch03ViewModel : MenuViewModel
    {
        /// <summary>
        /// Maps navigation names to menus. It holds the fixed keys added in the constructor plus
        /// the translated keys added by UpdateLanguage, so one menu can sit under several keys.
        /// </summary>
        private Dictionary<string, MenuViewModel> menus = new Dictionary<string, MenuViewModel>();

        private Touch03RecipeFileLoader mTouch03RecipeFileLoader;
        private Touch03RecipeFileSaver mTouch03RecipeFileSaver;
        private Touch03PathService mPathService;
        private AdvancedRecipeFileManger mAdvancedRecipeManager;
        private FreestyleRecipeFileManger mFreestyleRecipeManager;
        private SetManager mSetManager;
        private FreestyleRecipeCreator mFreestyleRecipeCreator;
        private AdvancedRecipeValueManagerBase mTouch03AdvancedRecipeValueManager;

        private MenuNavigationViewModel menuNavigation;
        private MachineMenuViewModel machineMenu;
        private BasicMenuViewModel basicMenu;
        private AdvancedMenuViewModel advancedMenu;
        private FreestyleMenuViewModel freestyleMenu;
        private RecipeSelectionMenuViewModel recipeSelectionMenu;
        private SetSelectMenuViewModel setSelectMenu;
        private SetEditMenuViewModel setEditMenu;

        /// <summary>
        /// Writes through the indexer change the dictionary in place and raise no PropertyChanged;
        /// only assigning a new dictionary notifies.
        /// </summary>
        private Dictionary<string, MenuViewModel> mMenus
        {
            get => this.menus;
            set
            {
                if (Equals(this.mMenus, value))
                {
                    return;
                }

                this.menus = value;
                this.OnPropertyChanged(nameof(this.mMenus));
            }
        }

        /// <summary>
        /// Gets or sets the menu navigation viewmodel.
        /// </summary>
        public MenuNavigationViewModel MenuNavigation
        {
            get => this.menuNavigation;
            set
            {
                if (Equals(this.menuNavigation, value))
                {
                    return;
                }

                this.menuNavigation = value;
                this.OnPropertyChanged(nameof(this.MenuNavigation));
            }
        }

        /// <summary>
        /// Gets or sets the machine menu.
        /// </summary>
        public MachineMenuViewModel MachineMenu
        {
            get => this.machineMenu;
            set
            {
                if (Equals(this.machineMenu, value))
                {
                    return;
                }

                this.machineMenu = value;
                this.OnPropertyChanged(nameof(this.MachineMenu));
            }
        }

        /// <summary>
        /// Gets or sets the basic menu.
        /// </summary>
        public BasicMenuViewModel BasicMenu
        {
            get => this.basicMenu;
            set
            {
                if (Equals(this.basicMenu, value))
                {
                    return;
                }

                this.basicMenu = value;
                this.OnPropertyChanged(nameof(this.BasicMenu));
            }
        }

        /// <summary>
        /// Gets or sets the advanced menu.
        /// </summary>
        public AdvancedMenuViewModel AdvancedMenu
        {
            get => this.advancedMenu;
            set
            {
                if (Equals(this.advancedMenu, value))
                {
                    return;
                }

                this.advancedMenu = value;
                this.OnPropertyChanged(nameof(this.AdvancedMenu));
            }
        }

        /// <summary>
        /// Gets or sets the freestyle menu.
        /// </summary>
        public FreestyleMenuViewModel FreestyleMenu
        {
            get => this.freestyleMenu;
            set
            {
                if (Equals(this.freestyleMenu, value))
                {
                    return;
                }

                this.freestyleMenu = value;
                this.OnPropertyChanged(nameof(this.FreestyleMenu));
            }
        }

        /// <summary>
        /// Gets or sets the recipe selection menu.
        /// </summary>
        public RecipeSelectionMenuViewModel RecipeSelectionMenu
        {
            get => this.recipeSelectionMenu;
            set
            {
                if (Equals(this.recipeSelectionMenu, value))
                {
                    return;
                }

                this.recipeSelectionMenu = value;
                this.OnPropertyChanged(nameof(this.RecipeSelectionMenu));
            }
        }

        /// <summary>
        /// Gets or sets the set select menu.
        /// </summary>
        public SetSelectMenuViewModel SetSelectMenu
        {
            get => this.setSelectMenu;
            set
            {
                if (Equals(this.setSelectMenu, value))
                {
                    return;
                }

                this.setSelectMenu = value;
                this.OnPropertyChanged(nameof(this.SetSelectMenu));
            }
        }

        /// <summary>
        /// Gets or sets the set edit menu.
        /// </summary>
        public SetEditMenuViewModel SetEditMenu
        {
            get => this.setEditMenu;
            set
            {
                if (Equals(this.setEditMenu, value))
                {
                    return;
                }

                this.setEditMenu = value;
                this.OnPropertyChanged(nameof(this.SetEditMenu));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Touch03ViewModel"/> class.
        /// </summary>
        /// <param name="machineManager">The machine manager instance.</param>
        public Touch03ViewModel(Touch03MachineManager machineManager)
        {
            // Must run first, because every manager and the path service used below are created
            // here and would be null otherwise.
            this.Setup();

            // One collection per basic recipe category. The same array instance goes to BasicMenu
            // and RecipeSelectionMenu, so both work on the same recipe lists.
            ObservableCollection<ToneRecipeViewModel>[] basicRecipes = new ObservableCollection<ToneRecipeViewModel>[RecipeCategoryProvider.BasicRecipeCategories.Length];
            for (var i = 0; i < basicRecipes.Length; i++)
            {
                basicRecipes[i] = new ObservableCollection<ToneRecipeViewModel>();
            }

            var machineViewModel = new MachineListViewModel(machineManager);
            this.BasicMenu = new BasicMenuViewModel(basicRecipes);
            // These keys must match the names passed to MenuNavigation below, because
            // MenuButtonSelected and MenuButtonUnselected look the menu up by the name they
            // receive and ignore unknown names.
            this.mMenus["proven"] = this.BasicMenu;

            this.AdvancedMenu = new AdvancedMenuViewModel(this.mAdvancedRecipeManager, this.mTouch03AdvancedRecipeValueManager, this.mPathService);
            this.mMenus["advanced"] = this.AdvancedMenu;

            this.FreestyleMenu = new FreestyleMenuViewModel(this.mFreestyleRecipeManager, this.mFreestyleRecipeCreator, this.mTouch03AdvancedRecipeValueManager, this.mPathService);
            this.mMenus["freestyle"] = this.FreestyleMenu;

            this.MenuNavigation = new MenuNavigationViewModel(new[] { "proven", "advanced", "freestyle" });
            this.MenuNavigation.MenuSelected += this.MenuButtonSelected;
            this.MenuNavigation.MenuUnselected += this.MenuButtonUnselected;

            this.RecipeSelectionMenu = new RecipeSelectionMenuViewModel(basicRecipes, this.mAdvancedRecipeManager, this.mFreestyleRecipeManager, this.mPathService);
            // While recipe selection is open, the navigation and machine menus are hidden; they
            // are restored when it closes.
            this.RecipeSelectionMenu.Opened += this.HideTouch03View;
            this.RecipeSelectionMenu.Closed += this.ShowTouch03View;

            this.SetSelectMenu = new SetSelectMenuViewModel(this.mSetManager, this.mPathService);
            // The handler reads this.MachineMenu when the event fires, not now, so it works even
            // though MachineMenu is assigned further down; SetSelectMenu's constructor only loads
            // data and does not raise Opened.
            this.SetSelectMenu.Opened += () =>
            {
                this.MachineMenu.Hide();
            };

            // Kept only as a local, so after construction it is reachable only through
            // MachineMenu.
            var setSaveMenuViewModel = new SetSaveMenuViewModel(this.mSetManager, this.mPathService);

            this.SetEditMenu = new SetEditMenuViewModel(this.mSetManager, this.mPathService);
            this.SetEditMenu.Opened += () =>
            {
                this.MachineMenu.Hide();
            };

            // Created last because it takes the machine list, the recipe selection menu and all
            // the set menus as dependencies.
            this.MachineMenu = new MachineMenuViewModel(machineManager, machineViewModel, this.RecipeSelectionMenu, this.SetSelectMenu, setSaveMenuViewModel, this.SetEditMenu);
            this.MachineMenu.Open();
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public override void Open()
        {
            // Every registered menu is closed before UpdateLanguage adds translated keys; a menu
            // listed under several keys is simply closed more than once.
            this.IsOpen = true;

            foreach (KeyValuePair<string, MenuViewModel> menu in this.mMenus)
            {
                menu.Value.Close();
            }

            // Labels are refreshed on each open, so a language change shows the next time this
            // view opens.
            this.UpdateLanguage();

            // Leaves the screen with no navigation button selected, only the machine menu shown,
            // and the recipe selection and set menus closed.
            this.MenuNavigation.UnselectAll();
            this.MachineMenu.Show();
            this.RecipeSelectionMenu.Close();
            this.SetSelectMenu.Close();
            this.SetEditMenu.Close();
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close()
        {
            // Only IsOpen changes; the child menus keep their state until the next Open resets
            // them.
            this.IsOpen = false;
        }

        /// <summary>
        /// Collapses this instance.
        /// </summary>
        public override void Collapse()
        {
            // Same effect as Close: only IsOpen changes and the child menus are left as they are.
            this.IsOpen = false;
        }

        private void Setup()
        {
            // A single loader, saver and path service is shared by the advanced, freestyle and set
            // managers, so all of them read and write through the same path service.
            this.mTouch03RecipeFileLoader = new Touch03RecipeFileLoader();
            this.mTouch03RecipeFileSaver = new Touch03RecipeFileSaver();
            this.mPathService = new Touch03PathService();
            this.mAdvancedRecipeManager = new AdvancedRecipeFileManger(this.mTouch03RecipeFileLoader, this.mTouch03RecipeFileSaver, this.mPathService);
            this.mFreestyleRecipeManager = new FreestyleRecipeFileManger(this.mTouch03RecipeFileLoader, this.mTouch03RecipeFileSaver, this.mPathService);
            this.mSetManager = new SetManager(this.mTouch03RecipeFileLoader, this.mTouch03RecipeFileSaver, this.mPathService);
            this.mFreestyleRecipeCreator = new FreestyleRecipeCreator();
            this.mTouch03AdvancedRecipeValueManager = new AdvancedRecipeValueManager();
        }

        private void MenuButtonSelected(string menu)
        {
            // Names not in mMenus are ignored. Otherwise all menus and the machine menu are closed
            // and the chosen menu is opened; for example, selecting "advanced" while "proven" is
            // open closes BasicMenu and opens AdvancedMenu.
            if (this.mMenus.ContainsKey(menu))
            {
                foreach (KeyValuePair<string, MenuViewModel> menuItem in this.mMenus)
                {
                    menuItem.Value.Close();
                }

                this.MachineMenu.Close();
                this.mMenus[menu].Open();
            }
        }

        private void MenuButtonUnselected(string menu)
        {
            // Closing the menu brings the machine menu back, which undoes what MenuButtonSelected
            // did for the same name.
            if (this.mMenus.ContainsKey(menu))
            {
                this.mMenus[menu].Close();
                this.MachineMenu.Show();
            }
        }

        /// <summary>
        /// Hides the machine menu and the navigation menu.
        /// </summary>
        private void HideTouch03View()
        {
            this.MenuNavigation.Close();
            this.MachineMenu.Hide();
        }

        /// <summary>
        /// Shows the machine menu and the navigation menu.
        /// </summary>
        private void ShowTouch03View()
        {
            this.MenuNavigation.Open();
            this.MachineMenu.Show();
        }

        private void UpdateLanguage()
        {
            // Button indexes 0, 1 and 2 follow the order of the names passed to MenuNavigation in
            // the constructor, so reordering that array would put the wrong label on a button.
            this.MenuNavigation.MenuButtons[0].Content = LanguageResourceManager.Instance["Proven"].ToString();
            this.MenuNavigation.MenuButtons[1].Content = LanguageResourceManager.Instance["Advanced"].ToString();
            this.MenuNavigation.MenuButtons[2].Content = LanguageResourceManager.Instance["Freestyle"].ToString();

            // The translated text is added as an extra key for the same menu and the fixed keys
            // stay, so a lookup by either the fixed key or the translated text finds the menu;
            // running this again only overwrites entries whose keys are equal.
            this.mMenus[LanguageResourceManager.Instance["Proven"].ToString()] = this.BasicMenu;
            this.mMenus[LanguageResourceManager.Instance["Advanced"].ToString()] = this.AdvancedMenu;
            this.mMenus[LanguageResourceManager.Instance["Freestyle"].ToString()] = this.FreestyleMenu;
        }
    }
}
