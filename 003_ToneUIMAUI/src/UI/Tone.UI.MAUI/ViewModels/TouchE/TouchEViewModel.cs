/*
 * Builds and wires the top-level TouchE screen. Setup creates the recipe file loader, saver, path
 * service, file manager, creator and value manager. These are passed to the advanced menu, the
 * recipe selection menu and the machine menu, so all three work on the same recipe files.
 * Selecting a navigation entry opens the named menu from mMenus and closes the machine menu, and
 * unselecting it shows the machine menu again. While the recipe selection menu is open it hides
 * the navigation and the machine menu, and it restores both when it closes.
 */
using System.Collections.Generic;
using Tone.Machine.New;
using Tone.Recipe.Creation.Advanced.TouchE;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Bases.TouchE;
using Tone.Recipe.Models;
using Tone.Recipe.Values.TouchE;
using Tone.UI.MAUI.ViewModels.Bases;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;
using Tone.UI.MAUI.ViewModels.TouchE.AdvancedMenu;
using Tone.UI.MAUI.ViewModels.TouchE.MachineMenu;
using Tone.UI.MAUI.ViewModels.TouchE.RecipeSelection;

namespace Tone.UI.MAUI.ViewModels.TouchE
{
    public class TouchEViewModel : MenuViewModel
    {
        /// <summary>
        /// Keys must match navigation entry names; UpdateLanguage also adds AdvancedMenu under its
        /// translated label.
        /// </summary>
        private Dictionary<string, MenuViewModel> mMenus = new Dictionary<string, MenuViewModel>();

        private MenuNavigationViewModel mMenuNavigation;
        public MenuNavigationViewModel MenuNavigation
        {
            get { return mMenuNavigation; }
            set
            {
                if (Equals(mMenuNavigation, value))
                {
                    return;
                }
                mMenuNavigation = value;
                OnPropertyChanged();
            }
        }

        private MachineMenuViewModel mMachineMenu;
        public MachineMenuViewModel MachineMenu
        {
            get { return mMachineMenu; }
            set
            {
                if (Equals(mMachineMenu, value))
                {
                    return;
                }
                mMachineMenu = value;
                OnPropertyChanged();
            }
        }

        private AdvancedMenuViewModel mAdvancedMenu;
        public AdvancedMenuViewModel AdvancedMenu
        {
            get { return mAdvancedMenu; }
            set 
            {
                if (Equals(mAdvancedMenu, value))
                {
                    return;
                }
                mAdvancedMenu = value;
                OnPropertyChanged();
            }
        }

        private RecipeSelectionMenuViewModel mRecipeSelectionMenu;
        public RecipeSelectionMenuViewModel RecipeSelectionMenu
        {
            get { return mRecipeSelectionMenu; }
            set 
            {
                if (Equals(mRecipeSelectionMenu, value))
                {
                    return;
                }
                mRecipeSelectionMenu = value;
                OnPropertyChanged();
            }
        }

        private TouchERecipeFileLoader mTouchERecipeFileLoader;
        private TouchERecipeFileSaver mTouchERecipeFileSaver;
        private TouchEPathService mPathService;
        private AdvancedRecipeFileManger mAdvancedRecipeFileManager;
        private AdvancedRecipeCreator mAdvancedRecipeCreator;
        private AdvancedRecipeValueManager mAdvancedRecipeValueManager;

        public TouchEViewModel(TouchEMachineManager machineManager)
        {
            // Setup must run first, because the constructors below take the fields it fills, and
            // those fields are null before it runs.
            Setup();
            AdvancedMenu = new AdvancedMenuViewModel(mAdvancedRecipeFileManager, mAdvancedRecipeCreator, mAdvancedRecipeValueManager, mPathService);
            mMenus["advanced"] = AdvancedMenu;
            MenuNavigation = new MenuNavigationViewModel(new string[] { "advanced" });
            MenuNavigation.MenuSelected += (menu) => MenuButtonSelected(menu);
            MenuNavigation.MenuUnselected += (menu) => MenuButtonUnselected(menu);

            RecipeSelectionMenu = new RecipeSelectionMenuViewModel(mAdvancedRecipeFileManager, mPathService);
            // These handlers are attached before MachineMenu is built; MachineMenu gets the same
            // RecipeSelectionMenu instance, so its Selected event reaches MachineMenu too.
            RecipeSelectionMenu.Opened += HideTouchEView;
            RecipeSelectionMenu.Closed += ShowTouchEView;

            var machineList = new MachineListViewModel(machineManager);
            MachineMenu = new MachineMenuViewModel(machineManager, mAdvancedRecipeFileManager, machineList, RecipeSelectionMenu);
            // Opening the machine menu here opens the machine list and starts the recipe slots
            // empty.
            MachineMenu.Open();
        }

        #region Menu

        /// <summary>
        /// Resets the screen: closes every registered menu, refreshes labels, clears the navigation
        /// and shows the machine menu. Closing the recipe selection menu then raises Closed, which
        /// runs ShowTouchEView and reopens the navigation.
        /// </summary>
        public override void Open()
        {
            IsOpen = true;
            foreach (var menu in mMenus)
            {
                menu.Value.Close();
            }
            UpdateLanguage();
            MenuNavigation.UnselectAll();
            MachineMenu.Show();
            RecipeSelectionMenu.Close();
        }

        public override void Close()
        {
            IsOpen = false;
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        #endregion
        #region Setup

        /// <summary>
        /// The file manager is created after the loader, saver and path service, because it takes
        /// all three.
        /// </summary>
        private void Setup()
        {
            mTouchERecipeFileLoader = new TouchERecipeFileLoader();
            mTouchERecipeFileSaver = new TouchERecipeFileSaver();
            mPathService = new TouchEPathService();
            mAdvancedRecipeFileManager = new AdvancedRecipeFileManger(mTouchERecipeFileLoader, mTouchERecipeFileSaver, mPathService);
            mAdvancedRecipeCreator = new AdvancedRecipeCreator();
            mAdvancedRecipeValueManager = new AdvancedRecipeValueManager();
        }

        #endregion
        #region Events

        /// <summary>
        /// Names not in mMenus are ignored; otherwise every menu and the machine menu close before
        /// the chosen menu opens.
        /// </summary>
        private void MenuButtonSelected(string menu)
        {
            if (mMenus.ContainsKey(menu))
            {
                foreach (var oMenu in mMenus)
                {
                    oMenu.Value.Close();
                }
                MachineMenu.Close();
                mMenus[menu].Open();
            }
        }

        /// <summary>
        /// Closing a registered menu brings the machine menu back; unknown names change nothing.
        /// </summary>
        private void MenuButtonUnselected(string menu)
        {
            if (mMenus.ContainsKey(menu))
            {
                mMenus[menu].Close();
                MachineMenu.Show();
            }
        }

        private void HideTouchEView()
        {
            MenuNavigation.Close();
            MachineMenu.Hide();
        }

        private void ShowTouchEView()
        {
            MenuNavigation.Open();
            MachineMenu.Show();
        }

        #endregion
        #region Language

        private void UpdateLanguage()
        {
            // Relabels the first navigation button, so MenuButtons needs at least one entry. The
            // next line registers AdvancedMenu under the translated text, so when that text
            // differs from "advanced" the map holds the same menu under two keys and Open closes
            // it once per key.
            MenuNavigation.MenuButtons[0].Content = Services.Settings.LanguageResourceManager.Instance["Advanced"].ToString();
            mMenus[Services.Settings.LanguageResourceManager.Instance["Advanced"].ToString()] = AdvancedMenu;
        }

        #endregion
    }
}
