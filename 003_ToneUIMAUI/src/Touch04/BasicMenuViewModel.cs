/*
 * Lists the stored basic recipes by category and lets the user create, delete, import and export
 * them. The constructor builds seven create buttons, a coffee and a tea creation panel, a delete
 * confirmation section and the import, export and waste buttons, wires their events to the private
 * handlers, and then loads categories and recipes from the shared BasicRecipeFileManager.
 * BasicRecipes holds one collection per category, indexed by that category's position in
 * mBasicRecipeCategories. GetIndex maps a name to that position, so categories must be loaded
 * before any recipe is placed. The waste and export buttons share one selection mode: activating
 * either resets the other to idle, enables the recipe items and disables the create buttons, and
 * finishing or aborting reverses that.
 */
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Models;
using Tone.Recipe.Creation.Basic.Touch04;
using Tone.Recipe.Values;
using System.Collections.ObjectModel;
using Tone.Recipe.Services.Touch03;
using Tone.UI.MAUI.Services.RecipeSharing;

namespace Tone.UI.MAUI.Touch04
{
    public class BasicMenuViewModel: MenuViewModel
    {
        /// <summary>
        /// Maps each of the seven basic recipe types to its create button, so click handling, Open
        /// and the enable and disable loops treat all buttons alike.
        /// </summary>
        private Dictionary<RecipeTypes, BasicRecipeCreateButtonViewModel> mButtons;
        private BasicRecipeFileManager mRecipeFileManager;
        /// <summary>
        /// Category names as returned by the file manager; position i is the index of that
        /// category's collection in BasicRecipes.
        /// </summary>
        private string[] mBasicRecipeCategories;

        public BasicRecipeCreateButtonViewModel CoffeeMildButton
        {
            get => _coffeeMildButton;
            set
            {
                if (Equals(_coffeeMildButton, value))
                    return;

                _coffeeMildButton = value;
                OnPropertyChanged(nameof(CoffeeMildButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _coffeeMildButton;

        public BasicRecipeCreateButtonViewModel CoffeeMediumButton
        {
            get => _coffeeMediumButton;
            set
            {
                if (Equals(_coffeeMediumButton, value))
                    return;

                _coffeeMediumButton = value;
                OnPropertyChanged(nameof(CoffeeMediumButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _coffeeMediumButton;

        public BasicRecipeCreateButtonViewModel CoffeeBoldButton
        {
            get => _coffeeBoldButton;
            set
            {
                if (Equals(_coffeeBoldButton, value))
                    return;

                _coffeeBoldButton = value;
                OnPropertyChanged(nameof(CoffeeBoldButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _coffeeBoldButton;

        public BasicRecipeCreateButtonViewModel CoffeeXtraBoldButton
        {
            get => _coffeeXtraBoldButton;
            set
            {
                if (Equals(_coffeeXtraBoldButton, value))
                    return;

                _coffeeXtraBoldButton = value;
                OnPropertyChanged(nameof(CoffeeXtraBoldButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _coffeeXtraBoldButton;

        public BasicRecipeCreateButtonViewModel TeaMildButton
        {
            get => _teaMildButton;
            set
            {
                if (Equals(_teaMildButton, value))
                    return;

                _teaMildButton = value;
                OnPropertyChanged(nameof(TeaMildButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _teaMildButton;

        public BasicRecipeCreateButtonViewModel TeaMediumButton
        {
            get => _teaMediumButton;
            set
            {
                if (Equals(_teaMediumButton, value))
                    return;

                _teaMediumButton = value;
                OnPropertyChanged(nameof(TeaMediumButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _teaMediumButton;

        public BasicRecipeCreateButtonViewModel TeaBoldButton
        {
            get => _teaBoldButton;
            set
            {
                if (Equals(_teaBoldButton, value))
                    return;

                _teaBoldButton = value;
                OnPropertyChanged(nameof(TeaBoldButton));
            }
        }
        private BasicRecipeCreateButtonViewModel _teaBoldButton;

        public BasicCoffeeRecipeCreationViewModel BasicCoffeeRecipeCreation
        {
            get => _basicCoffeeRecipeCreation;
            set
            {
                if (Equals(_basicCoffeeRecipeCreation, value))
                    return;

                _basicCoffeeRecipeCreation = value;
                OnPropertyChanged(nameof(BasicCoffeeRecipeCreation));
            }
        }
        private BasicCoffeeRecipeCreationViewModel _basicCoffeeRecipeCreation;

        public BasicTeaRecipeCreationViewModel BasicTeaRecipeCreation
        {
            get => _basicTeaRecipeCreation;
            set
            {
                if (Equals(_basicTeaRecipeCreation, value))
                    return;

                _basicTeaRecipeCreation = value;
                OnPropertyChanged(nameof(BasicTeaRecipeCreation));
            }
        }
        private BasicTeaRecipeCreationViewModel _basicTeaRecipeCreation;

        /// <summary>
        /// Supplied by the caller. Its length must cover every loaded category, or indexing with
        /// GetIndex's result throws IndexOutOfRangeException.
        /// </summary>
        public ObservableCollection<ToneRecipeViewModel>[] BasicRecipes
        {
            get => _basicRecipes;
            set
            {
                if (Equals(BasicRecipes, value))
                    return;

                _basicRecipes = value;
                OnPropertyChanged(nameof(BasicRecipes));
            }
        }
        private ObservableCollection<ToneRecipeViewModel>[] _basicRecipes;

        public DeleteConfirmationSectionViewModel DeleteConfirmationSection
        {
            get => _deleteConfirmationSection;
            set
            {
                if (Equals(_deleteConfirmationSection, value))
                    return;

                _deleteConfirmationSection = value;
                OnPropertyChanged(nameof(DeleteConfirmationSection));
            }
        }
        private DeleteConfirmationSectionViewModel _deleteConfirmationSection;

        public ClickButtonViewModel ImportButton
        {
            get => _importButton;
            set
            {
                if (Equals(_importButton, value))
                    return;

                _importButton = value;
                OnPropertyChanged(nameof(ImportButton));
            }
        }
        private ClickButtonViewModel _importButton;

        /// <summary>
        /// Typed as a WasteButtonViewModel, so export goes through the same activate, confirm and
        /// done states as the waste button.
        /// </summary>
        public WasteButtonViewModel ExportButton
        {
            get => _exportButton;
            set
            {
                if (Equals(_exportButton, value))
                    return;

                _exportButton = value;
                OnPropertyChanged(nameof(ExportButton));
            }
        }
        private WasteButtonViewModel _exportButton;

        public WasteButtonViewModel WasteButton
        {
            get => _wasteButton;
            set
            {
                if (Equals(_wasteButton, value))
                    return;

                _wasteButton = value;
                OnPropertyChanged(nameof(WasteButton));
            }
        }
        private WasteButtonViewModel _wasteButton;

        /// <summary>
        /// The create button properties are set before mButtons is filled, because the dictionary
        /// stores those same instances. LoadCategories must run before LoadRecipes, which iterates
        /// mBasicRecipeCategories and would hit a null array otherwise.
        /// </summary>
        public BasicMenuViewModel(ObservableCollection<ToneRecipeViewModel>[] basicRecipes, BasicRecipeFileManager recipeFileManager, BasicRecipeCreator recipeCreator, BasicRecipeValueManagerBase valueManager)
        {
            BasicRecipes = basicRecipes;
            mRecipeFileManager = recipeFileManager;
            CoffeeMildButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.coffeeMildBasic, "create coffee mild", false);
            CoffeeMediumButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.coffeeMediumBasic, "create coffee medium", false);
            CoffeeBoldButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.coffeeBoldBasic, "create coffee bold", false);
            CoffeeXtraBoldButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.coffeeXtraBoldBasic, "create coffee xtrabold", false);
            TeaMildButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.teaMildBasic, "create tea mild", false);
            TeaMediumButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.teaMediumBasic, "create tea medium", false);
            TeaBoldButton = new BasicRecipeCreateButtonViewModel(RecipeTypes.teaBoldBasic, "create tea bold", false);
            mButtons = new Dictionary<RecipeTypes, BasicRecipeCreateButtonViewModel>();
            mButtons[RecipeTypes.coffeeMildBasic] = CoffeeMildButton;
            mButtons[RecipeTypes.coffeeMediumBasic] = CoffeeMediumButton;
            mButtons[RecipeTypes.coffeeBoldBasic] = CoffeeBoldButton;
            mButtons[RecipeTypes.coffeeXtraBoldBasic] = CoffeeXtraBoldButton;
            mButtons[RecipeTypes.teaMildBasic] = TeaMildButton;
            mButtons[RecipeTypes.teaMediumBasic] = TeaMediumButton;
            mButtons[RecipeTypes.teaBoldBasic] = TeaBoldButton;
            foreach (var button in mButtons)
            {
                // All seven buttons share one handler; the lambda forwards the recipe type that
                // the button passes with its event.
                button.Value.Clicked += (RecipeTypes recipeType) => BasicRecipeButtonClicked(recipeType);
            }
            BasicCoffeeRecipeCreation = new BasicCoffeeRecipeCreationViewModel(mRecipeFileManager, recipeCreator, valueManager);
            // Both panels report into the same handlers, so a created recipe lands in BasicRecipes
            // whichever panel made it.
            BasicCoffeeRecipeCreation.Created += BasicRecipeCreated;
            BasicCoffeeRecipeCreation.Closed += BasicRecipeCreationClosed;
            BasicTeaRecipeCreation = new BasicTeaRecipeCreationViewModel(mRecipeFileManager, recipeCreator, valueManager);
            BasicTeaRecipeCreation.Created += BasicRecipeCreated;
            BasicTeaRecipeCreation.Closed += BasicRecipeCreationClosed;
            DeleteConfirmationSection = new DeleteConfirmationSectionViewModel();
            DeleteConfirmationSection.Confirmed += DeletionConfirmed;
            DeleteConfirmationSection.Abort += DeletionAbort;
            DeleteConfirmationSection.Closed += () => DeleteConfirmationSection.Close();
            WasteButton = new WasteButtonViewModel();
            WasteButton.Activated += EnableDeletion;
            WasteButton.Deactivated += DisableRecipeSelection;
            // Confirming on the waste button does not delete anything yet; it only opens the
            // confirmation section, and removal waits for its Confirmed event.
            WasteButton.Confirmed += () => DeleteConfirmationSection.Open(0);
            ImportButton = new ClickButtonViewModel("Import");
            ImportButton.Clicked += ImportRecipe;
            ExportButton = new WasteButtonViewModel();
            ExportButton.Activated += EnableExport;
            // Leaving export mode uses the same handler as leaving delete mode, which disables the
            // items and re-enables the create buttons.
            ExportButton.Deactivated += DisableRecipeSelection;
            ExportButton.Confirmed += ExportRecipes;
            LoadCategories();
            LoadRecipes();
        }

        /// <summary>
        /// Close and Collapse only clear IsOpen; panels, selections and button states stay as they
        /// are until the next Open resets them.
        /// </summary>
        public override void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Resets the menu to its start state on every open: no create button selected, create
        /// buttons enabled, both panels and the confirmation closed, waste and export idle. Recipes
        /// are then reloaded from the file manager, so the list reflects what is stored.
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

        public override void Collapse()
        {
            IsOpen = false;
        }

        /// <summary>
        /// If the clicked button reports IsSelected, every other button is deselected so only one
        /// stays selected, and the matching panel opens. If it reports not selected, both panels
        /// are closed.
        /// </summary>
        private void BasicRecipeButtonClicked(RecipeTypes recipeType)
        {
            if (mButtons[recipeType].IsSelected)
            {
                foreach (var button in mButtons)
                {
                    button.Value.IsSelected = false;
                }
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
            // Coffee types open the coffee panel and tea types the tea panel, closing the other so
            // only one panel shows. A type in neither group changes nothing. The category passed
            // to the panel comes from RecipeTypeToCategoryService.
            if (recipeType == RecipeTypes.coffeeMildBasic || recipeType == RecipeTypes.coffeeMediumBasic || recipeType == RecipeTypes.coffeeBoldBasic || recipeType == RecipeTypes.coffeeXtraBoldBasic)
            {
                BasicTeaRecipeCreation.Close();
                BasicCoffeeRecipeCreation.Open(recipeType, RecipeTypeToCategoryService.GetCategory(recipeType));
            }
            else if (recipeType == RecipeTypes.teaMildBasic || recipeType == RecipeTypes.teaMediumBasic || recipeType == RecipeTypes.teaBoldBasic)
            {
                BasicCoffeeRecipeCreation.Close();
                BasicTeaRecipeCreation.Open(recipeType, RecipeTypeToCategoryService.GetCategory(recipeType));
            }
        }

        /// <summary>
        /// Wraps the new recipe in a view model hooked to RecipeClicked and adds it to its
        /// category's collection. GetIndex throws if that category was not loaded.
        /// </summary>
        private void BasicRecipeCreated(ToneRecipeInfo recipeInfo)
        {
            ToneRecipeViewModel newRecipe = new ToneRecipeViewModel(recipeInfo);
            newRecipe.Clicked += RecipeClicked;
            // While the waste button is not idle, the recipe items are enabled for selection, so
            // the new item is enabled too and can join the current selection.
            if (WasteButton.State != WasteButtonStates.idle)
            {
                newRecipe.IsEnabled = true;
            }
            BasicRecipes[GetIndex(recipeInfo.Category)].Add(newRecipe);
        }

        /// <summary>
        /// Runs when either panel closes, so no create button stays selected without an open panel.
        /// </summary>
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

        /// <summary>
        /// Clears and refills every category's collection with fresh view models, so any earlier
        /// IsSelected flags on items are dropped. Each new item is hooked to RecipeClicked.
        /// </summary>
        private void LoadRecipes()
        {
            foreach (var category in mBasicRecipeCategories)
            {
                BasicRecipes[GetIndex(category)].Clear();
                foreach (var recipe in mRecipeFileManager.LoadRecipeInfo(category))
                {
                    ToneRecipeViewModel recipeVM = new ToneRecipeViewModel(recipe);
                    recipeVM.Clicked += RecipeClicked;
                    BasicRecipes[GetIndex(category)].Add(recipeVM);
                }
            }
        }

        private void RecipeClicked(ToneRecipeViewModel recipe)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Scans every item in every category. If one or more is selected, both buttons get the
        /// selected event; otherwise both get unselected. For example, with two items selected,
        /// deselecting one still sends selected, and deselecting the second sends unselected.
        /// </summary>
        private void UpdateButtons()
        {
            bool active = false;
            foreach (var category in BasicRecipes)
            {
                foreach (var recipe in category)
                {
                    if (recipe.IsSelected)
                    {
                        active = true;
                    }
                }
            }
            if (active)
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
        /// Linear search with exact string equality. With categories ["X", "Y"], "Y" gives 1. A
        /// name that is not in the list throws.
        /// </summary>
        private int GetIndex(string category)
        {
            for (int i = 0; i < mBasicRecipeCategories.Length; i++)
            {
                if (mBasicRecipeCategories[i] == category)
                {
                    return i;
                }
            }
            throw new Exception("invalid category");
        }

        /// <summary>
        /// Export is set to idle first so only one mode is active. The disable call clears the
        /// items and enables the create buttons, then the enable call enables all items and
        /// disables the create buttons. That order leaves the create buttons disabled.
        /// </summary>
        private void EnableDeletion()
        {
            ExportButton.State = WasteButtonStates.idle;
            DisableRecipeSelection();
            EnableRecipeSelection();
        }

        /// <summary>
        /// Mirror of EnableDeletion with the roles of the waste and export buttons swapped.
        /// </summary>
        private void EnableExport()
        {
            WasteButton.State = WasteButtonStates.idle;
            DisableRecipeSelection();
            EnableRecipeSelection();
        }

        /// <summary>
        /// Item selection and recipe creation exclude each other: enabling the items always
        /// disables the create buttons.
        /// </summary>
        private void EnableRecipeSelection()
        {
            foreach (var category in BasicRecipes)
            {
                foreach (var recipe in category)
                {
                    recipe.IsEnabled = true;
                }
            }
            DisableRecipeCreateButtons();
        }

        private void DisableRecipeSelection()
        {
            foreach (var category in BasicRecipes)
            {
                foreach (var recipe in category)
                {
                    recipe.IsEnabled = false;
                }
            }
            EnableRecipeCreateButtons();
        }

        /// <summary>
        /// Removal runs first, while the items still report IsSelected. The section is then closed,
        /// selection mode ends, the waste button is told it is done, and the collections are
        /// rebuilt from storage so the removed recipes disappear.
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
        /// Only the file manager is changed here; the collections are not edited during the loop
        /// and are rebuilt by LoadRecipes afterwards.
        /// </summary>
        private void DeleteSelectedRecipes()
        {
            foreach (var category in BasicRecipes)
            {
                foreach (var recipe in category)
                {
                    if (recipe.IsSelected)
                    {
                        mRecipeFileManager.RemoveRecipe(recipe.RecipeModel);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is removed. The items are disabled but their IsSelected flags are left as they
        /// are, and the waste button gets the same done event as after a confirmed deletion.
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
        /// The user picks a file, the file manager imports it, and the list is reloaded. Any
        /// exception from picking or importing is caught and dropped, so a failed import skips the
        /// reload and shows nothing to the user.
        /// </summary>
        private async void ImportRecipe()
        {
            try
            {
                string filepath = await FilePickerService.PickFileAsync();
                mRecipeFileManager.ImportRecipe(filepath);
                LoadRecipes();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Collects the stored file location of each selected recipe and hands the whole list to
        /// the export service. With no selection the list is empty and is still passed on. Once the
        /// export call completes, selection mode ends and the export button is told it is done.
        /// </summary>
        private async void ExportRecipes()
        {
            List<string> recipesToExport = new List<string>();
            foreach (var category in BasicRecipes)
            {
                foreach (var recipe in category)
                {
                    if (recipe.IsSelected)
                    {
                        recipesToExport.Add(mRecipeFileManager.GetLocation(recipe.RecipeModel));
                    }
                }
            }
            await RecipeExportService.ExportRecipesAsync(recipesToExport);
            DisableRecipeSelection();
            ExportButton.Process(WasteButtonEvents.done);
        }
    }
}
