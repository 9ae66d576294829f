/*
 * Runs a menu for editing advanced recipes grouped into categories. Load reads the categories from
 * a CategoryManager and, for each one, its recipe info from the file manager, keeping two parallel
 * structures where Recipes[i] holds the recipes of Categories[i]. While mIsLoadingMode is true,
 * clicking a recipe raises Selected with its model. Activating the waste button or the export
 * button leaves loading mode, so clicks instead change the selection, which drives both buttons
 * through UpdateButtons. Deletion passes through a confirmation section and then reloads
 * everything, export hands the file locations of the selected recipes to the export service, and
 * import picks a file and reloads only the recipes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Services.RecipeSharing;
using Tone.UI.MAUI.ViewModels.Bases;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced
{
    public class AdvancedRecipeEditMenuViewModel : MenuViewModel
    {
        #region Events
        public event Action Opened = () => { };
        public event Action<ToneRecipeInfo> Selected = (ToneRecipeInfo recipe) => { };
        #endregion
        #region Fields
        private PathServiceBase mPathService;
        private CategoryManager mCategoryManager;
        private AdvancedRecipeFileManger mFileManager;
        /// <summary>
        /// True means a recipe click is reported through Selected. It is false while deletion or
        /// export mode is active, so clicks only change the selection. DisableRecipeSelection and
        /// Open set it back to true.
        /// </summary>
        bool mIsLoadingMode = true;
        #endregion
        #region Properties
        private ObservableCollection<CategoryTitleBoxViewModel> _Categories;
        public ObservableCollection<CategoryTitleBoxViewModel> Categories
        {
            get { return _Categories; }
            set
            {
                if (object.Equals(Categories, value)) return;
                _Categories = value;
                OnPropertyChanged(nameof(Categories));
            }
        }

        /// <summary>
        /// Holds one collection per category slot, and slot i belongs to Categories[i]. The array
        /// is sized once to MaxCategories in the constructor, and slots at or beyond
        /// Categories.Count stay empty.
        /// </summary>
        private ObservableCollection<ToneRecipeViewModel>[] _Recipes;
        public ObservableCollection<ToneRecipeViewModel>[] Recipes
        {
            get { return _Recipes; }
            set
            {
                if (object.Equals(Recipes, value)) return;
                _Recipes = value;
                OnPropertyChanged(nameof(Recipes));
            }
        }

        private CategoryCreateButtonViewModel _CategoryCreateButton;
        public CategoryCreateButtonViewModel CategoryCreateButton
        {
            get { return _CategoryCreateButton; }
            set
            {
                if (object.Equals(_CategoryCreateButton, value)) return;
                _CategoryCreateButton = value;
                OnPropertyChanged(nameof(CategoryCreateButton));
            }
        }


        private CategoryCreateSectionViewModel _CategoryCreateSection;
        public CategoryCreateSectionViewModel CategoryCreateSection
        {
            get { return _CategoryCreateSection; }
            set
            {
                if (object.Equals(_CategoryCreateSection, value)) return;
                _CategoryCreateSection = value;
                OnPropertyChanged(nameof(CategoryCreateSection));
            }
        }

        private DeleteConfirmationSectionViewModel _DeleteConfirmationSection;
        public DeleteConfirmationSectionViewModel DeleteConfirmationSection
        {
            get { return _DeleteConfirmationSection; }
            set
            {
                if (object.Equals(_DeleteConfirmationSection, value)) return;
                _DeleteConfirmationSection = value;
                OnPropertyChanged(nameof(DeleteConfirmationSection));
            }
        }

        private ClickButtonViewModel _ImportButton;
        public ClickButtonViewModel ImportButton
        {
            get { return _ImportButton; }
            set
            {
                if (object.Equals(_ImportButton, value)) return;
                _ImportButton = value;
                OnPropertyChanged(nameof(ImportButton));
            }
        }

        private WasteButtonViewModel _ExportButton;
        public WasteButtonViewModel ExportButton
        {
            get { return _ExportButton; }
            set
            {
                if (object.Equals(_ExportButton, value)) return;
                _ExportButton = value;
                OnPropertyChanged(nameof(ExportButton));
            }
        }

        private WasteButtonViewModel _WasteButton;
        public WasteButtonViewModel WasteButton
        {
            get { return _WasteButton; }
            set
            {
                if (object.Equals(_WasteButton, value)) return;
                _WasteButton = value;
                OnPropertyChanged(nameof(WasteButton));
            }
        }

        #endregion
        #region Constructor
        public AdvancedRecipeEditMenuViewModel(AdvancedRecipeFileManger fileManager, PathServiceBase pathService)
        {
            mFileManager = fileManager;
            mPathService = pathService;
            mCategoryManager = new CategoryManager(mPathService.AdvancedRecipeLocation);
            // The array length is fixed here. Later loads only clear and refill the existing
            // collections and never resize the array.
            Recipes = new ObservableCollection<ToneRecipeViewModel>[mCategoryManager.MaxCategories];
            for (int i = 0; i < mCategoryManager.MaxCategories; i++)
            {
                Recipes[i] = new ObservableCollection<ToneRecipeViewModel>();
            }

            CategoryCreateButton = new CategoryCreateButtonViewModel(Resources.Styles.Colors.AdvancedCategoryCreate);
            CategoryCreateButton.Clicked += ManageCategoryCreateSection;

            // The section receives the same storage location as the category manager, so a
            // category it creates is visible to the next LoadCategories.
            CategoryCreateSection = new CategoryCreateSectionViewModel(mPathService.AdvancedRecipeLocation);
            // Reloading both lists gives the new category a recipe slot. It also recomputes
            // whether the create button stays enabled.
            CategoryCreateSection.Created += () => Load();
            CategoryCreateSection.Closed += () => CategoryCreateButton.IsSelected = false;

            DeleteConfirmationSection = new DeleteConfirmationSectionViewModel();
            DeleteConfirmationSection.Confirmed += DeletionConfirmed;
            DeleteConfirmationSection.Abort += DeletionAbort;
            DeleteConfirmationSection.Closed += () => DeleteConfirmationSection.Close();

            WasteButton = new WasteButtonViewModel();
            WasteButton.Activated += EnableDeletion;
            WasteButton.Deactivated += DisableRecipeSelection;
            // The confirmation is opened with the number of selected categories only; selected
            // recipes are not counted.
            WasteButton.Confirmed += () => DeleteConfirmationSection.Open(GetAmountOfSelectedCategories());

            ImportButton = new ClickButtonViewModel("");
            ImportButton.Clicked += ImportRecipe;

            // Export reuses the waste button's activated, deactivated and confirmed cycle, so both
            // modes share DisableRecipeSelection on deactivation.
            ExportButton = new WasteButtonViewModel();
            ExportButton.Activated += EnableExport;
            ExportButton.Deactivated += DisableRecipeSelection;
            ExportButton.Confirmed += ExportRecipes;

            // Loading here gives the menu content before Open is first called.
            Load();
        }
        #endregion
        #region Functions
        #region Common
        /// <summary>
        /// Every open rereads storage and resets to loading mode with both sections closed and both
        /// buttons idle. Opened is raised last, so listeners see the reset state.
        /// </summary>
        public override void Open()
        {
            IsOpen = true;
            Load();
            mIsLoadingMode = true;
            CategoryCreateSection.Close();
            DeleteConfirmationSection.Close();
            WasteButton.State = WasteButtonStates.idle;
            ExportButton.State = WasteButtonStates.idle;
            Opened();
        }
        /// <summary>
        /// Close and Collapse both only clear IsOpen. Selection and mode are reset on the next
        /// Open.
        /// </summary>
        public override void Close() => IsOpen = false;
        public override void Collapse() => IsOpen = false;
        private void Load()
        {
            LoadCategories();
            LoadRecipes();
        }
        private void LoadCategories()
        {
            // The collection is replaced, not cleared, so the setter raises PropertyChanged. Each
            // new title box gets its own Clicked handler.
            Categories = new ObservableCollection<CategoryTitleBoxViewModel>();
            foreach (var category in mCategoryManager.LoadCategories())
            {
                CategoryTitleBoxViewModel control = new CategoryTitleBoxViewModel(category, Resources.Styles.Colors.AdvancedCategoryCreate);
                control.Clicked += CategoryClicked;
                Categories.Add(control);
            }
            // Runs after the list is filled. For example, with MaxCategories 5 and five loaded
            // categories, the button is disabled.
            UpdateCreateCategoryButton();
        }
        private void LoadRecipes()
        {
            // Clearing first matters because ImportRecipe calls LoadRecipes on its own. Without
            // it, imported reloads would duplicate every recipe.
            ClearRecipes();
            for (int i = 0; i < Categories.Count; i++)
            {
                // Recipes are looked up by category name and stored at the same index. For
                // example, the category at Categories[2] fills Recipes[2].
                var infoList = mFileManager.LoadRecipeInfo(Categories[i].CategoryName);
                foreach (var info in infoList)
                {
                    ToneRecipeViewModel control = new ToneRecipeViewModel(info);
                    control.Clicked += RecipeClicked;
                    // Each recipe control is enabled on load, whichever mode is active.
                    control.IsEnabled = true;
                    Recipes[i].Add(control);
                }
            }
        }
        private void ClearRecipes()
        {
            for (int i = 0; i < Recipes.Length; i++)
            {
                Recipes[i].Clear();
            }
        }
        private void ManageCategoryCreateSection()
        {
            // The section opens only when the button is selected and no deletion is under way. In
            // any other case, including deselecting the button, it is closed.
            if (CategoryCreateButton.IsSelected == true && WasteButton.State == WasteButtonStates.idle)
            {
                CategoryCreateSection.Open();
                return;
            }
            CategoryCreateSection.Close();
        }
        private void CategoryClicked(CategoryTitleBoxViewModel category)
        {
            // The guard keeps IndexOf from returning -1 for a box that is not in the current list.
            // The box's selection is then copied to every recipe in its slot.
            if (Categories.Contains(category))
            {
                int index = Categories.IndexOf(category);
                foreach (var recipe in Recipes[index])
                {
                    recipe.IsSelected = category.IsSelected;
                }
                UpdateButtons();
            }
        }
        private void RecipeClicked(ToneRecipeViewModel recipe)
        {
            // In loading mode a click only reports the recipe and leaves the selection and buttons
            // untouched.
            if (mIsLoadingMode)
            {
                Selected(recipe.RecipeModel);
                return;
            }
            UpdateCategorySelection();
            UpdateButtons();
        }
        /// <summary>
        /// This only ever clears a category's selection, and does so when at least one of its
        /// recipes is unselected. It never selects a category when all its recipes become selected.
        /// An empty category keeps areAllRecipesSelected true and is left as it is.
        /// </summary>
        private void UpdateCategorySelection()
        {
            for (int i = 0; i <  Categories.Count; i++)
            {
                bool areAllRecipesSelected = true;
                foreach (var recipe in Recipes[i])
                {
                    if (recipe.IsSelected == false) areAllRecipesSelected = false;
                }
                if (!areAllRecipesSelected)
                {
                    Categories[i].IsSelected = false;
                }
            }
        }
        /// <summary>
        /// If any recipe or category is selected, both buttons receive the selected event;
        /// otherwise both receive unselected. Both buttons get the event regardless of which one is
        /// active.
        /// </summary>
        private void UpdateButtons()
        {
            bool shouldIgnore = false;
            foreach (var recipes in Recipes)
            {
                foreach (var recipe in recipes)
                {
                    if(recipe.IsSelected) shouldIgnore = true;
                }
            }
            foreach (var cat in Categories)
            {
                if (cat.IsSelected) shouldIgnore = true;
            }
            if (shouldIgnore) 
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
        private void UpdateCreateCategoryButton()
        {
            if(Categories.Count >= mCategoryManager.MaxCategories)
            {
                CategoryCreateButton.IsEnabled = false;
            }
            else
            {
                CategoryCreateButton.IsEnabled = true;
            }
        }
        #endregion
        #region Deletion
        /// <summary>
        /// The export button is reset first so only one mode is active. DisableRecipeSelection
        /// clears the selection, disables the categories and sets loading mode.
        /// EnableCategorySelection must come after it, to re-enable the categories and leave
        /// loading mode.
        /// </summary>
        private void EnableDeletion()
        {
            ExportButton.State = WasteButtonStates.idle;
            DisableRecipeSelection();
            EnableCategorySelection();
        }
        /// <summary>
        /// The categories stay disabled from DisableRecipeSelection, so in export mode only recipes
        /// are selected, unlike in deletion mode.
        /// </summary>
        private void EnableExport()
        {
            WasteButton.State = WasteButtonStates.idle;
            DisableRecipeSelection();
            mIsLoadingMode = false;
        }
        private void EnableCategorySelection()
        {
            foreach (var control in Categories)
            {
                control.IsEnabled = true;
            }
            mIsLoadingMode = false;
        }
        /// <summary>
        /// Recipe selections are cleared, but the categories' IsSelected values are not. The boxes
        /// are only disabled here and are recreated on the next LoadCategories.
        /// </summary>
        private void DisableRecipeSelection()
        {
            foreach (var recipes in Recipes)
            {
                foreach (var recipe in recipes)
                {
                    recipe.IsSelected = false;
                }
            }
            foreach (var control in Categories)
            {
                control.IsEnabled = false;
            }
            mIsLoadingMode = true;
        }
        /// <summary>
        /// Deletion must run while the selection flags are still set. Clearing the selection first
        /// would delete nothing. The final Load rereads storage so removed items disappear.
        /// </summary>
        private void DeletionConfirmed()
        {
            DeleteSelectedSetsAndCategories();
            DeleteConfirmationSection.Close();
            DisableRecipeSelection();
            WasteButton.Process(WasteButtonEvents.done);
            Load();
        }
        /// <summary>
        /// Selected recipes are removed one by one, then each selected category is removed by name.
        /// </summary>
        private void DeleteSelectedSetsAndCategories()
        {

            foreach (var recipes in Recipes)
            {
                foreach (var recipe in recipes)
                {
                    if (recipe.IsSelected)
                    {
                        mFileManager.RemoveRecipe(recipe.RecipeModel);
                    }
                }
            }
            foreach (var category in Categories)
            {
                if (category.IsSelected)
                {
                    mCategoryManager.RemoveCategory(category.CategoryName);
                }
            }
        }
        private void DeletionAbort()
        {
            DeleteConfirmationSection.Close();
            DisableRecipeSelection();
            WasteButton.Process(WasteButtonEvents.done);
        }
        /// <summary>
        /// This counts selected category boxes only and returns 0 when none are selected.
        /// </summary>
        private int GetAmountOfSelectedCategories()
        {
            int amount = 0;
            foreach (var control in Categories)
            {
                if (control.IsSelected)
                {
                    amount++;
                }
            }
            return amount;
        }
        #endregion
        #region Sharing
        /// <summary>
        /// As an async void handler, it catches every exception from picking or importing and
        /// discards it, leaving the lists unchanged. Only recipes are reloaded, because an import
        /// does not change the categories.
        /// </summary>
        private async void ImportRecipe()
        {            
            try
            {
                string filePath = await Services.RecipeSharing.FilePickerService.PickFileAsync();
                mFileManager.ImportRecipe(filePath);
                LoadRecipes();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// One location is gathered for each selected recipe across all slots, and an empty list is
        /// still passed on when nothing is selected. The selection is cleared and the button marked
        /// done only after the export task completes.
        /// </summary>
        private async void ExportRecipes()
        {
            List<string> recipeLocations = new List<string>();
            foreach (var recipes in Recipes)
            {
                foreach (var recipe in recipes)
                {
                    if (recipe.IsSelected)
                    {
                        recipeLocations.Add(mFileManager.GetLocation(recipe.RecipeModel));
                    }
                }
            }
            await RecipeExportService.ExportRecipesAsync(recipeLocations);
            DisableRecipeSelection();
            ExportButton.Process(WasteButtonEvents.done);
        }
        #endregion
        #endregion
    }

}
