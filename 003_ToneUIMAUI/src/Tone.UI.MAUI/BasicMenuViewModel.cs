/*
 * Runs the basic recipe menu: seven create buttons keyed by recipe type, a coffee and a tea
 * creation panel, one observable recipe list per category, a delete confirmation panel, and waste,
 * import and export footer buttons. Every file load, delete, import and location lookup goes
 * through one file manager. The constructor must load the category names before the recipes,
 * because GetIndex maps a category name to its slot in BasicRecipes by its position in that name
 * array. The waste and export buttons are alternative selection modes: entering one resets the
 * other, makes recipes selectable and locks the create buttons. Confirming deletes or exports the
 * selected recipes and then leaves the mode.
 */
using System.Collections.ObjectModel;

using Microsoft.Maui.Graphics;

using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Database;
using Tone.Recipe.Models;
using Tone.Recipe.Services.Touch03;
using Tone.UI.MAUI.Services.RecipeSharing;

namespace Tone.UI.MAUI
{

    public class BasicMenuViewModel : MenuViewModel
    {
        /// <summary>
        /// Maps each recipe type to its create button. Click handlers look a button up by the type
        /// it reports, and selection and enable resets loop over all seven entries.
        /// </summary>
        private Dictionary<RecipeTypes, BasicRecipeCreateButtonViewModel> mButtons;

        private BasicRecipeCreateButtonViewModel mCoffeeMildButton;
        private BasicRecipeCreateButtonViewModel mCoffeeMediumButton;
        private BasicRecipeCreateButtonViewModel mCoffeeBoldButton;
        private BasicRecipeCreateButtonViewModel mCoffeeXtraBoldButton;
        private BasicRecipeCreateButtonViewModel mTeaMildButton;
        private BasicRecipeCreateButtonViewModel mTeaMediumButton;
        private BasicRecipeCreateButtonViewModel mTeaBoldButton;

        private BasicCoffeeRecipeCreationViewModel mBasicCoffeeRecipeCreation;
        private BasicTeaRecipeCreationViewModel mBasicTeaRecipeCreation;

        /// <summary>
        /// The single file manager instance behind every load, remove, import and location call in
        /// this view model.
        /// </summary>
        private Tone.Recipe.Database.Basic.BasicRecipeFileManager mRecipeFileManager = new(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), new Touch03PathService());

        /// <summary>
        /// Category names in load order; a name's position here is the index of its collection in
        /// BasicRecipes.
        /// </summary>
        private string[] mBasicRecipeCategories;

        /// <summary>
        /// One collection per category, ordered like mBasicRecipeCategories; GetIndex picks the
        /// collection.
        /// </summary>
        private ObservableCollection<ToneRecipeViewModel>[] mBasicRecipes;


        private DeleteConfirmationSectionViewModel mDeleteConfirmationSection;

        private ClickButtonViewModel mImportButton;
        private WasteButtonViewModel mWasteButton;
        /// <summary>
        /// Uses the waste button type, so export shares the same state handling: idle, Process with
        /// selected, unselected or done, and the Activated, Deactivated and Confirmed events.
        /// </summary>
        private WasteButtonViewModel mExportButton;


        /// <summary>
        /// Each property setter below raises PropertyChanged only when the new value differs, so
        /// assigning the same instance again notifies nothing.
        /// </summary>
        public BasicRecipeCreateButtonViewModel CoffeeMildButton
        {
            get => mCoffeeMildButton;

            set
            {
                if (Equals(mCoffeeMildButton, value))
                {
                    return;
                }

                mCoffeeMildButton = value;
                OnPropertyChanged(nameof(CoffeeMildButton));
            }
        }

        public BasicRecipeCreateButtonViewModel CoffeeMediumButton
        {
            get => mCoffeeMediumButton;

            set
            {
                if (Equals(mCoffeeMediumButton, value))
                {
                    return;
                }

                mCoffeeMediumButton = value;
                OnPropertyChanged(nameof(CoffeeMediumButton));
            }
        }

        public BasicRecipeCreateButtonViewModel CoffeeBoldButton
        {
            get => mCoffeeBoldButton;

            set
            {
                if (Equals(mCoffeeBoldButton, value))
                {
                    return;
                }

                mCoffeeBoldButton = value;
                OnPropertyChanged(nameof(CoffeeBoldButton));
            }
        }

        public BasicRecipeCreateButtonViewModel CoffeeXtraBoldButton
        {
            get => mCoffeeXtraBoldButton;

            set
            {
                if (Equals(mCoffeeXtraBoldButton, value))
                {
                    return;
                }

                mCoffeeXtraBoldButton = value;
                OnPropertyChanged(nameof(CoffeeXtraBoldButton));
            }
        }

        public BasicRecipeCreateButtonViewModel TeaMildButton
        {
            get => mTeaMildButton;

            set
            {
                if (Equals(mTeaMildButton, value))
                {
                    return;
                }

                mTeaMildButton = value;
                OnPropertyChanged(nameof(TeaMildButton));
            }
        }

        public BasicRecipeCreateButtonViewModel TeaMediumButton
        {
            get => mTeaMediumButton;

            set
            {
                if (Equals(mTeaMediumButton, value))
                {
                    return;
                }

                mTeaMediumButton = value;
                OnPropertyChanged(nameof(TeaMediumButton));
            }
        }

        public BasicRecipeCreateButtonViewModel TeaBoldButton
        {
            get => mTeaBoldButton;

            set
            {
                if (Equals(mTeaBoldButton, value))
                {
                    return;
                }

                mTeaBoldButton = value;
                OnPropertyChanged(nameof(TeaBoldButton));
            }
        }

        public BasicCoffeeRecipeCreationViewModel BasicCoffeeRecipeCreation
        {
            get => mBasicCoffeeRecipeCreation;

            set
            {
                if (Equals(mBasicCoffeeRecipeCreation, value))
                {
                    return;
                }

                mBasicCoffeeRecipeCreation = value;
                OnPropertyChanged(nameof(BasicCoffeeRecipeCreation));
            }
        }

        public BasicTeaRecipeCreationViewModel BasicTeaRecipeCreation
        {
            get => mBasicTeaRecipeCreation;

            set
            {
                if (Equals(mBasicTeaRecipeCreation, value))
                {
                    return;
                }

                mBasicTeaRecipeCreation = value;
                OnPropertyChanged(nameof(BasicTeaRecipeCreation));
            }
        }

        public ObservableCollection<ToneRecipeViewModel>[] BasicRecipes
        {
            get => mBasicRecipes;

            set
            {
                if (Equals(BasicRecipes, value))
                {
                    return;
                }

                mBasicRecipes = value;
                OnPropertyChanged(nameof(BasicRecipes));
            }
        }

        public DeleteConfirmationSectionViewModel DeleteConfirmationSection
        {
            get => mDeleteConfirmationSection;
            set
            {
                if (Equals(mDeleteConfirmationSection, value))
                {
                    return;
                }
                mDeleteConfirmationSection = value;
                OnPropertyChanged(nameof(DeleteConfirmationSection));
            }
        }

        public ClickButtonViewModel ImportButton
        {
            get => mImportButton;

            set
            {
                if (Equals(mImportButton, value))
                {
                    return;
                }

                mImportButton = value;
                OnPropertyChanged(nameof(ImportButton));
            }
        }

        public WasteButtonViewModel ExportButton
        {
            get => mExportButton;

            set
            {
                if (Equals(mExportButton, value))
                {
                    return;
                }

                mExportButton = value;
                OnPropertyChanged(nameof(ExportButton));
            }
        }

        public WasteButtonViewModel WasteButton
        {
            get => mWasteButton;

            set
            {
                if (Equals(mWasteButton, value))
                {
                    return;
                }

                mWasteButton = value;
                OnPropertyChanged(nameof(WasteButton));
            }
        }



        /// <summary>
        /// The supplied array must have at least as many collections as LoadCategories returns
        /// names, or indexing through GetIndex throws.
        /// </summary>
        public BasicMenuViewModel(ObservableCollection<ToneRecipeViewModel>[] basicRecipes)
        {
            // Setup recipe arrays

            BasicRecipes = basicRecipes;

            // Setup buttons

            CoffeeMildButton = new(RecipeTypes.coffeeMildBasic, "create coffee mild");
            CoffeeMediumButton = new(RecipeTypes.coffeeMediumBasic, "create coffee medium");
            CoffeeBoldButton = new(RecipeTypes.coffeeBoldBasic, "create coffee bold");
            CoffeeXtraBoldButton = new(RecipeTypes.coffeeXtraBoldBasic, "create coffee xtrabold");
            TeaMildButton = new(RecipeTypes.teaMildBasic, "create tea mild");
            TeaMediumButton = new(RecipeTypes.teaMediumBasic, "create tea medium");
            TeaBoldButton = new(RecipeTypes.teaBoldBasic, "create tea bold");

            mButtons = new();
            mButtons[RecipeTypes.coffeeMildBasic] = CoffeeMildButton;
            mButtons[RecipeTypes.coffeeMediumBasic] = CoffeeMediumButton;
            mButtons[RecipeTypes.coffeeBoldBasic] = CoffeeBoldButton;
            mButtons[RecipeTypes.coffeeXtraBoldBasic] = CoffeeXtraBoldButton;
            mButtons[RecipeTypes.teaMildBasic] = TeaMildButton;
            mButtons[RecipeTypes.teaMediumBasic] = TeaMediumButton;
            mButtons[RecipeTypes.teaBoldBasic] = TeaBoldButton;

            foreach (var actualButton in mButtons)
            {
                // The handler reads the clicked button's IsSelected to choose between opening and
                // closing a creation panel, so it depends on the selection state the button holds
                // when it raises Clicked.
                actualButton.Value.Clicked += (recipeType) =>
                {
                    BasicRecipeButtonClicked(recipeType);
                };
            }

            // Setup Creation

            BasicCoffeeRecipeCreation = new();
            // Both panels share these handlers: Created adds the new recipe to its category list,
            // and Closed clears the selection on all create buttons.
            BasicCoffeeRecipeCreation.Created += BasicRecipeCreated;
            BasicCoffeeRecipeCreation.Closed += BasicRecipeCreationClosed;

            BasicTeaRecipeCreation = new();
            BasicTeaRecipeCreation.Created += BasicRecipeCreated;
            BasicTeaRecipeCreation.Closed += BasicRecipeCreationClosed;

            // Setup DeleteConfirmation

            DeleteConfirmationSection = new DeleteConfirmationSectionViewModel();

            DeleteConfirmationSection.Confirmed += DeletionConfirmed;
            DeleteConfirmationSection.Abort += DeletionAbort;
            // The section's own Closed event is routed back to its Close method.
            DeleteConfirmationSection.Closed += () => { DeleteConfirmationSection.Close(); };


            // Setup FooterButtons

            WasteButton = new();
            WasteButton.Activated += EnableDeletion;
            WasteButton.Deactivated += DisableRecipeSelection;
            // Confirming on the waste button only opens the confirmation panel; files are removed
            // later, when that panel raises Confirmed.
            WasteButton.Confirmed += () => { DeleteConfirmationSection.Open(0); };


            ImportButton = new("");
            ImportButton.Clicked += ImportRecipe;

            ExportButton = new WasteButtonViewModel();
            ExportButton.Activated += EnableExport;
            ExportButton.Deactivated += DisableRecipeSelection;
            ExportButton.Confirmed += ExportRecipes;


            // General Setup

            LoadCategories();
            LoadRecipes();
        }

        public override void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Resets the menu on each open: all create buttons deselected and enabled, both creation
        /// panels and the confirmation closed, both footer buttons idle, and the lists refilled
        /// from the files.
        /// </summary>
        public override void Open()
        {
            IsOpen = true;

            foreach (var button in mButtons)
            {
                button.Value.IsSelected = false;
            }

            EnableRecipeCreateButtons();

            BasicCoffeeRecipeCreation.Close();
            BasicTeaRecipeCreation.Close();

            WasteButton.State = WasteButtonStates.idle;
            ExportButton.State = WasteButtonStates.idle;
            DeleteConfirmationSection.Close();

            
            LoadRecipes();
        }

        /// <summary>
        /// Collapsing only hides the menu, the same as Close; no panel or button state is reset
        /// until the next Open.
        /// </summary>
        public override void Collapse()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Example: the coffee medium button reports selected, so every button is cleared, coffee
        /// medium is reselected and the coffee panel opens; if the click left it unselected, both
        /// panels close instead.
        /// </summary>
        private void BasicRecipeButtonClicked(RecipeTypes recipeType)
        {
            if (mButtons[recipeType].IsSelected)
            {
                foreach (var button in mButtons)
                {
                    button.Value.IsSelected = false;
                }
                // Clearing all buttons first and then reselecting the clicked one keeps at most
                // one create button selected.
                mButtons[recipeType].IsSelected = true;

                OpenRecipeCreation(recipeType);
            }
            else
            {
                BasicCoffeeRecipeCreation.Close();
                BasicTeaRecipeCreation.Close();
            }
        }

        private void OpenRecipeCreation(RecipeTypes recipeType)
        {
            // A coffee type closes the tea panel and opens the coffee panel, and tea types do the
            // reverse; any other type changes nothing.
            if (recipeType == RecipeTypes.coffeeMildBasic ||
                recipeType == RecipeTypes.coffeeMediumBasic  ||
                recipeType == RecipeTypes.coffeeBoldBasic ||
                recipeType == RecipeTypes.coffeeXtraBoldBasic)
            {
                BasicTeaRecipeCreation.Close();
                // The category passed here comes back later in the created recipe info, and
                // BasicRecipeCreated uses it to choose the list.
                BasicCoffeeRecipeCreation.Open(recipeType, RecipeTypeToCategoryService.GetCategory(recipeType));
            }
            else if(recipeType == RecipeTypes.teaMildBasic ||
                recipeType == RecipeTypes.teaMediumBasic ||
                recipeType == RecipeTypes.teaBoldBasic)
            {
                BasicCoffeeRecipeCreation.Close();
                BasicTeaRecipeCreation.Open(recipeType, RecipeTypeToCategoryService.GetCategory(recipeType));
            }
        }

        /// <summary>
        /// Wraps the new recipe, hooks its clicks into the selection tracking and adds it to its
        /// category's list without reloading from the files.
        /// </summary>
        private void BasicRecipeCreated(ToneRecipeInfo recipeInfo)
        {
            var recipeViewModel = new ToneRecipeViewModel(recipeInfo);
            recipeViewModel.Clicked += RecipeClicked;

            // When the waste button is not idle, the other recipes are already selectable, so the
            // new one is enabled to match them.
            if (WasteButton.State != WasteButtonStates.idle)
            {
                recipeViewModel.IsEnabled = true;
            }

            // GetIndex throws "invalid category" if the created recipe's category is not among the
            // loaded names.
            BasicRecipes[GetIndex(recipeInfo.Category)].Add(recipeViewModel);
        }

        private void BasicRecipeCreationClosed()
        {
            foreach (var button in mButtons)
            {
                button.Value.IsSelected = false;
            }
        }

        private void LoadCategories()
        {
            mBasicRecipeCategories = mRecipeFileManager.LoadCategories();
        }

        private void LoadRecipes()
        {
            foreach (var category in mBasicRecipeCategories)
            {
                // Clearing each list before refilling it keeps repeated loads from duplicating
                // entries; every new view model is hooked to RecipeClicked.
                BasicRecipes[GetIndex(category)].Clear();

                var basicRecipeInfos = mRecipeFileManager.LoadRecipeInfo(category);

                foreach (var basicRecipeInfo in basicRecipeInfos)
                {
                    var newRecipe = new ToneRecipeViewModel(basicRecipeInfo);
                    newRecipe.Clicked += RecipeClicked;
                    BasicRecipes[GetIndex(category)].Add(newRecipe);
                }
            }
        }

        private void RecipeClicked(ToneRecipeViewModel recipe)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Scans every list. If any recipe is selected, both footer buttons get the selected event,
        /// otherwise the unselected event; deselecting the last selected recipe therefore sends
        /// unselected.
        /// </summary>
        private void UpdateButtons()
        {
            bool atleastOneRecipeSelected = false;
            foreach (var recipeList in BasicRecipes)
            {
                foreach (var recipeViewModel in recipeList)
                {
                    if (recipeViewModel.IsSelected)
                    {
                        atleastOneRecipeSelected = true;
                    }
                }
            }

            if (atleastOneRecipeSelected)
            {
                WasteButton.Process(WasteButtonEvents.selected);
                ExportButton.Process(WasteButtonEvents.selected);
            }
            else
            {
                WasteButton.Process(WasteButtonEvents.unselected);
                ExportButton.Process(WasteButtonEvents.unselected);
            }
        }

        /// <summary>
        /// Linear search with exact string equality. For example, with three loaded names the third
        /// returns 2, and a name not in the array, null included, throws.
        /// </summary>
        private int GetIndex(string category)
        {
            for (int i = 0; i < mBasicRecipeCategories.Length; i++)
            {
                if(mBasicRecipeCategories[i] == category)
                {
                    return i;
                }
            }
            throw new Exception("invalid category");
        }

        /// <summary>
        /// Entering delete mode forces export back to idle. The disable and enable pair leaves
        /// every recipe enabled and every create button disabled.
        /// </summary>
        private void EnableDeletion()
        {
            ExportButton.State = WasteButtonStates.idle;
            DisableRecipeSelection();
            EnableRecipeSelection();
        }

        /// <summary>
        /// Mirrors EnableDeletion: entering export mode forces the waste button back to idle, with
        /// the same net result on recipes and create buttons.
        /// </summary>
        private void EnableExport()
        {
            WasteButton.State = WasteButtonStates.idle;
            DisableRecipeSelection();
            EnableRecipeSelection();
        }

        private void EnableRecipeSelection()
        {
            foreach (var recipeList in BasicRecipes)
            {
                foreach (var recipeViewModel in recipeList)
                {
                    recipeViewModel.IsEnabled = true;
                }
            }

            // Creating recipes is locked while a selection mode is active.
            DisableRecipeCreateButtons();
        }

        /// <summary>
        /// Leaving a selection mode: every recipe is made unselectable and the create buttons are
        /// unlocked.
        /// </summary>
        private void DisableRecipeSelection()
        {
            foreach (var recipeList in BasicRecipes)
            {
                foreach (var recipeViewModel in recipeList)
                {
                    recipeViewModel.IsEnabled = false;
                }
            }

            EnableRecipeCreateButtons();
        }

        /// <summary>
        /// Files are removed while the view models still carry their selection; only afterwards
        /// does LoadRecipes clear the lists, so the removed recipes disappear from the view.
        /// </summary>
        private void DeletionConfirmed()
        {
            DeleteSelectedRecipes();

            DeleteConfirmationSection.Close();
            DisableRecipeSelection();
            WasteButton.Process(WasteButtonEvents.done);

            LoadRecipes();
        }

        /// <summary>
        /// Removes through the file manager only; the collections are left unchanged here and are
        /// refreshed by the following reload.
        /// </summary>
        private void DeleteSelectedRecipes()
        {
            foreach (var recipeList in BasicRecipes)
            {
                foreach (var recipeViewModel in recipeList)
                {
                    if (recipeViewModel.IsSelected)
                    {
                        mRecipeFileManager.RemoveRecipe(recipeViewModel.RecipeModel);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is removed. The panel closes and the waste button gets the done event.
        /// </summary>
        private void DeletionAbort()
        {
            DeleteConfirmationSection.Close();
            DisableRecipeSelection();
            WasteButton.Process(WasteButtonEvents.done);
            EnableRecipeCreateButtons();
        }

        private void EnableRecipeCreateButtons()
        {
            foreach (var button in mButtons)
            {
                button.Value.IsEnabled = true;
            }
        }

        private void DisableRecipeCreateButtons()
        {
            foreach (var button in mButtons)
            {
                button.Value.IsEnabled = false;
            }
        }

        /// <summary>
        /// Any exception from picking or importing is caught and ignored, and the lists are then
        /// not reloaded.
        /// </summary>
        private async void ImportRecipe()
        {
            try
            {
                string pickedFile = await FilePickerService.PickFileAsync();

                mRecipeFileManager.ImportRecipe(pickedFile);

                LoadRecipes();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gathers the file location of every selected recipe, awaits the export, then ends export
        /// mode; with nothing selected an empty list is passed on.
        /// </summary>
        private async void ExportRecipes()
        {
            List<string> selectedFiles = new List<string>();
            foreach (var recipeList in BasicRecipes)
            {
                foreach (var recipeViewModel in recipeList)
                {
                    if (recipeViewModel.IsSelected)
                    {
                        selectedFiles.Add(mRecipeFileManager.GetLocation(recipeViewModel.RecipeModel));
                    }
                }
            }

            await RecipeExportService.ExportRecipesAsync(selectedFiles);


            // Runs only after the export task completes, so recipes stay selectable until then.
            DisableRecipeSelection();
            ExportButton.Process(WasteButtonEvents.done);
        }
    }
}
