/*
 * Hosts the Touch03 recipe picker with three tabs: proven, advanced and freestyle. Each tab is
 * backed by its own selection view model, registered in mMenus under the tab's name. The
 * navigation raises the chosen name, and ShowMenu collapses every tab before opening the matching
 * one. Open starts with the first navigation entry selected and the basic selection open. Any
 * tab's Closed closes the whole picker, and any tab's Selected is forwarded unchanged through this
 * class's Selected event.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Models;
using Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;

namespace Tone.UI.MAUI.ViewModels.Touch03.RecipeSelection
{
    public class RecipeSelectionMenuViewModel : MenuViewModel
    {
        public RecipeSelectionNavigationViewModel RecipeSelectionNavigation
        {
            get => recipeSelectionNavigation;
            set
            {
                if (Equals(recipeSelectionNavigation, value))
                {
                    return;
                }
                recipeSelectionNavigation = value;
                OnPropertyChanged(nameof(RecipeSelectionNavigation));
            }
        }
        private RecipeSelectionNavigationViewModel recipeSelectionNavigation;

        public BasicRecipeSelectionViewModel BasicRecipeSelection
        {
            get => basicRecipeSelectionNavigation;
            set
            {
                if (Equals(basicRecipeSelectionNavigation, value))
                {
                    return;
                }
                basicRecipeSelectionNavigation = value;
                OnPropertyChanged(nameof(BasicRecipeSelection));
            }
        }
        private BasicRecipeSelectionViewModel basicRecipeSelectionNavigation;

        public AdvancedRecipeSelectionViewModel AdvancedRecipeSelection
        {
            get => advancedRecipeSelectionNavigation;
            set
            {
                if (Equals(advancedRecipeSelectionNavigation, value))
                {
                    return;
                }
                advancedRecipeSelectionNavigation = value;
                OnPropertyChanged(nameof(AdvancedRecipeSelection));
            }
        }
        private AdvancedRecipeSelectionViewModel advancedRecipeSelectionNavigation;

        public FreestyleRecipeSelectionViewModel FreestyleRecipeSelection
        {
            get => freestyleRecipeSelectionNavigation;
            set
            {
                if (Equals(freestyleRecipeSelectionNavigation, value))
                {
                    return;
                }
                freestyleRecipeSelectionNavigation = value;
                OnPropertyChanged(nameof(FreestyleRecipeSelection));
            }
        }
        private FreestyleRecipeSelectionViewModel freestyleRecipeSelectionNavigation;

        /// <summary>
        /// Each event starts with an empty handler, so the Invoke calls below need no null check
        /// even when nobody has subscribed.
        /// </summary>
        public event Action Opened = () => { };
        public event Action Closed = () => { };

        public event Action<ToneRecipeInfo> Selected = (ToneRecipeInfo recipe) => { };

        /// <summary>
        /// Maps navigation names to tab view models; ShowMenu looks up the name raised by the
        /// navigation here.
        /// </summary>
        private Dictionary<string, MenuViewModel> mMenus = new Dictionary<string, MenuViewModel>();

        public RecipeSelectionMenuViewModel(ObservableCollection<ToneRecipeViewModel>[] basicRecipes,
            AdvancedRecipeFileManger advancedRecipeFileManager,
            FreestyleRecipeFileManger freestyleRecipeFileManager,
            PathServiceBase pathService)
        {
            // These names are the keys ShowMenu looks up in mMenus, so each needs a matching entry
            // registered below.
            RecipeSelectionNavigation =
                new RecipeSelectionNavigationViewModel(new string[] { "proven", "advanced", "freestyle" });
            RecipeSelectionNavigation.MenuSelected += ShowMenu;

            BasicRecipeSelection =
                new BasicRecipeSelectionViewModel(basicRecipes);
            // Closing any tab closes the whole picker through Close.
            BasicRecipeSelection.Closed += Close;
            BasicRecipeSelection.Selected += RecipeSelected;
            mMenus["proven"] = BasicRecipeSelection;

            AdvancedRecipeSelection =
                new AdvancedRecipeSelectionViewModel(advancedRecipeFileManager, pathService);
            AdvancedRecipeSelection.Closed += Close;
            AdvancedRecipeSelection.Selected += RecipeSelected;
            mMenus["advanced"] = AdvancedRecipeSelection;

            FreestyleRecipeSelection =
                new FreestyleRecipeSelectionViewModel(freestyleRecipeFileManager, pathService);
            FreestyleRecipeSelection.Closed += Close;
            FreestyleRecipeSelection.Selected += RecipeSelected;
            mMenus["freestyle"] = FreestyleRecipeSelection;
        }

        public override void Open()
        {
            IsOpen = true;
            // Open always opens the basic recipes, whichever tab was shown last.
            RecipeSelectionNavigation.SelectFirst();
            BasicRecipeSelection.Open();
            Opened.Invoke();
        }

        public override void Close()
        {
            IsOpen = false;
            // All three tabs are collapsed, so no tab stays open between a Close and the next
            // Open.
            BasicRecipeSelection.Collapse();
            AdvancedRecipeSelection.Collapse();
            FreestyleRecipeSelection.Collapse();
            Closed.Invoke();
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        private void ShowMenu(string menu)
        {
            // Collapsing all tabs first leaves only the chosen one open; a name missing from
            // mMenus throws KeyNotFoundException after the collapse.
            foreach (KeyValuePair<string, MenuViewModel> keyValue in mMenus)
            {
                keyValue.Value.Collapse();
            }
            mMenus[menu].Open();
        }

        private void RecipeSelected(ToneRecipeInfo recipe)
        {
            // Forwards only the info; subscribers such as the machine menu load the recipe
            // themselves.
            Selected.Invoke(recipe);
        }
    }
}
