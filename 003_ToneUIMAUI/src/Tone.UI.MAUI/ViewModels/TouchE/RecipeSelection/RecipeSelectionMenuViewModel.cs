/*
 * Hosts the recipe picker that is shown over the machine screen. It keeps a name-to-submenu map
 * driven by a navigation bar with a single "advanced" entry. A recipe picked in the advanced
 * submenu is passed on through this class's own Selected event, and the whole menu closes when
 * that submenu reports Closed. Opened and Closed are raised on every Open and Close so owners can
 * hide and restore their other views.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tone.Machine.New;
using Tone.Recipe;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Models;
using Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;

namespace Tone.UI.MAUI.ViewModels.TouchE.RecipeSelection
{
    public class RecipeSelectionMenuViewModel : MenuViewModel
    {
        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so Invoke needs no null check when nothing has
        /// subscribed.
        /// </summary>
        public event Action Opened = () => { };
        public event Action Closed = () => { };
        public event Action<ToneRecipeInfo> Selected = (recipe) => { };

        #endregion
        #region Properties

        /// <summary>
        /// Keys must match the names given to RecipeSelectionNavigation, because ShowMenu looks up
        /// the name that the navigation reports.
        /// </summary>
        private Dictionary<string, MenuViewModel> mMenus = new Dictionary<string, MenuViewModel>();

        private RecipeSelectionNavigationViewModel mRecipeSelectionNavigation;
        public RecipeSelectionNavigationViewModel RecipeSelectionNavigation
        {
            get { return mRecipeSelectionNavigation; }
            set
            {
                if (Equals(mRecipeSelectionNavigation, value))
                {
                    return;
                }
                mRecipeSelectionNavigation = value;
                OnPropertyChanged();
            }
        }

        private AdvancedRecipeSelectionViewModel mAdvancedRecipeSelection;
        public AdvancedRecipeSelectionViewModel AdvancedRecipeSelection
        {
            get { return mAdvancedRecipeSelection; }
            set 
            {
                if (Equals(mAdvancedRecipeSelection, value))
                {
                    return;
                }
                mAdvancedRecipeSelection = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public RecipeSelectionMenuViewModel(AdvancedRecipeFileManger advancedRecipeFileManager, PathServiceBase pathService)
        {
            RecipeSelectionNavigation = new RecipeSelectionNavigationViewModel(new string[] { "advanced" });
            RecipeSelectionNavigation.MenuSelected += ShowMenu;

            AdvancedRecipeSelection = new AdvancedRecipeSelectionViewModel(advancedRecipeFileManager, pathService);
            // When the advanced submenu closes, this whole menu closes, which also raises Closed
            // for the owner.
            AdvancedRecipeSelection.Closed += Close;
            AdvancedRecipeSelection.Selected += RecipeSelected;
            mMenus["advanced"] = AdvancedRecipeSelection;
        }

        #region Menu

        public override void Open()
        {
            IsOpen = true;
            // The navigation is reset to its first entry before the advanced list opens, so each
            // opening starts from the same tab.
            RecipeSelectionNavigation.SelectFirst();
            AdvancedRecipeSelection.Open();
            Opened.Invoke();
        }

        public override void Close()
        {
            IsOpen = false;
            AdvancedRecipeSelection.Collapse();
            Closed.Invoke();
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        #endregion
        #region Events

        /// <summary>
        /// Collapses every registered submenu before opening the named one; a name missing from
        /// mMenus throws KeyNotFoundException.
        /// </summary>
        private void ShowMenu(string menu)
        {
            foreach (var oMenu in mMenus)
            {
                oMenu.Value.Collapse();
            }
            mMenus[menu].Open();
        }

        /// <summary>
        /// Relays the advanced submenu's pick unchanged, so subscribers see one Selected event
        /// whichever submenu produced it.
        /// </summary>
        private void RecipeSelected(ToneRecipeInfo recipe)
        {
            Selected.Invoke(recipe);
        }

        #endregion
    }
}
