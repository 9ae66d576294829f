/*
 * Backs a menu that lists water recipes grouped by category. From it the user can load a recipe,
 * create categories, delete selected recipes and categories, and import or export recipe files.
 * The constructor makes one recipe collection per possible category slot and wires the child view
 * models' events to the private handlers. Load reads the category names and then fills Recipes so
 * that Recipes[i] holds the recipes of Categories[i]; selection, deletion and export all rely on
 * that index pairing. A loading-mode flag decides whether a recipe click raises Selected or only
 * changes selection for delete or export.
 */
using System.Collections.ObjectModel;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Water;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Resources.Styles;
using Tone.UI.MAUI.Services.RecipeSharing;

namespace Tone.UI.MAUI;

public class WaterRecipeEditMenuViewModel : MenuViewModel
{
    private Touch04PathService mPathService;
    private CategoryManager mCategoryManager;
    private WaterRecipeFileManger mFileManager;

    public event Action Opened = () => { };
    public event Action<ToneRecipeInfo> Selected = (ToneRecipeInfo recipe) => { };
    
    private ObservableCollection<CategoryTitleBoxViewModel> categories;
    public ObservableCollection<CategoryTitleBoxViewModel> Categories
    {
        get => categories;
        set
        {
            if (Equals(Categories, value)) { return; }
            categories = value;
            OnPropertyChanged(nameof(Categories));
        }
    }

    private ObservableCollection<ToneRecipeViewModel>[] recipes;
    public ObservableCollection<ToneRecipeViewModel>[] Recipes
    {
        get => recipes;
        set
        {
            if (Equals(Recipes, value)) { return; }
            recipes = value;
            OnPropertyChanged(nameof(Recipes));
        }
    }

    private CategoryCreateButtonViewModel categoryCreateButton;
    public CategoryCreateButtonViewModel CategoryCreateButton
    {
        get => categoryCreateButton;
        set
        {
            if (Equals(categoryCreateButton, value)) { return; }
            categoryCreateButton = value;
            OnPropertyChanged(nameof(CategoryCreateButton));
        }
    }

    private CategoryCreateSectionViewModel categoryCreateSection;
    public CategoryCreateSectionViewModel CategoryCreateSection
    {
        get => categoryCreateSection;
        set
        {
            if (Equals(categoryCreateSection, value)) { return; }
            categoryCreateSection = value;
            OnPropertyChanged(nameof(CategoryCreateSection));
        }
    }

    private DeleteConfirmationSectionViewModel deleteConfirmationSection;
    public DeleteConfirmationSectionViewModel DeleteConfirmationSection
    {
        get => deleteConfirmationSection;
        set
        {
            if (Equals(deleteConfirmationSection, value)) { return; }
            deleteConfirmationSection = value;
            OnPropertyChanged(nameof(DeleteConfirmationSection));
        }
    }

    private ClickButtonViewModel importButton;
    public ClickButtonViewModel ImportButton
    {
        get => importButton;
        set
        {
            if (Equals(importButton, value)) { return; }
            importButton = value;
            OnPropertyChanged(nameof(ImportButton));
        }
    }

    private WasteButtonViewModel exportButton;
    public WasteButtonViewModel ExportButton
    {
        get => exportButton;
        set
        {
            if (Equals(exportButton, value)) { return; }
            exportButton = value;
            OnPropertyChanged(nameof(ExportButton));
        }
    }

    private WasteButtonViewModel wasteButton;
    public WasteButtonViewModel WasteButton
    {
        get => wasteButton;
        set
        {
            if (Equals(wasteButton, value)) { return; }
            wasteButton = value;
            OnPropertyChanged(nameof(WasteButton));
        }
    }
    
    /// <summary>
    /// True means a recipe click loads that recipe through Selected, and false means clicks only
    /// select recipes. EnableExport and EnableCategorySelection set it to false, while
    /// DisableRecipeSelection sets it back to true.
    /// </summary>
    private bool mIsLoadingMode = true;

    public WaterRecipeEditMenuViewModel(   
        WaterRecipeFileManger fileManager,
        PathServiceBase pathService)
    {
        mFileManager = fileManager;
        // The path service passed in must be a Touch04PathService, or this cast throws
        // InvalidCastException.
        mPathService = (Touch04PathService)pathService;
        mCategoryManager = new CategoryManager(mPathService.WaterRecipeLocation);

        // The array is sized once to MaxCategories, and LoadRecipes indexes it by category
        // position, so the category manager must never return more names than this.
        Recipes = new ObservableCollection<ToneRecipeViewModel>[mCategoryManager.MaxCategories];
        for (int i = 0; i < mCategoryManager.MaxCategories; i++)
        {
            Recipes[i] = new ObservableCollection<ToneRecipeViewModel>();
        }

        CategoryCreateButton = new CategoryCreateButtonViewModel(Colors.WaterCategoryCreate);
        CategoryCreateButton.Clicked += ManageCategoryCreateSection;

        CategoryCreateSection = new CategoryCreateSectionViewModel(mPathService.WaterRecipeLocation);
        // Reloading after a category is created shows the new name and re-evaluates whether the
        // create button stays enabled.
        CategoryCreateSection.Created += () => Load();
        CategoryCreateSection.Closed += () => CategoryCreateButton.IsSelected = false;

        DeleteConfirmationSection = new DeleteConfirmationSectionViewModel();
        DeleteConfirmationSection.Confirmed += DeletionConfirmed;
        DeleteConfirmationSection.Abort += DeletionAbort;
        DeleteConfirmationSection.Closed += () =>
        {
            DeleteConfirmationSection.Close();
        };

        WasteButton = new WasteButtonViewModel();
        WasteButton.Activated += EnableDeletion;
        WasteButton.Deactivated += DisableRecipeSelection;
        // Confirming deletion opens the confirmation section with the number of selected
        // categories, counted at the moment of confirmation.
        WasteButton.Confirmed += () =>
        {
            DeleteConfirmationSection.Open(GetAmountOfSelectedCategories());
        };

        ImportButton = new ClickButtonViewModel("");
        ImportButton.Clicked += ImportRecipe;

        // Export reuses the waste button's select, confirm and done state machine, so both modes
        // take the same events from UpdateButtons.
        ExportButton = new WasteButtonViewModel();
        ExportButton.Activated += EnableExport;
        ExportButton.Deactivated += DisableRecipeSelection;
        ExportButton.Confirmed += ExportRecipes;

        // Loading here fills the lists before the first Open.
        Load();
    }

    /// <summary>
    /// Each open rereads categories and recipes from storage, closes both sections, resets both
    /// buttons to idle and returns to loading mode. Opened is raised last, once this state is
    /// reset.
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

        Opened.Invoke();
    }

    /// <summary>
    /// Close and Collapse only clear IsOpen and leave the sections and any selection as they are
    /// until the next Open.
    /// </summary>
    public override void Close()
    {
        IsOpen = false;
    }

    public override void Collapse()
    {
        IsOpen = false;
    }

    private void Load()
    {
        LoadCategories();
        LoadRecipes();
    }

    private void LoadCategories()
    {
        // The collection is replaced rather than cleared, so bindings get a property change, and
        // each new category box gets its click handler wired.
        Categories = new ObservableCollection<CategoryTitleBoxViewModel>();
        string[] categoryNames = mCategoryManager.LoadCategories();
        foreach (string name in categoryNames)
        {
            var categoryModel = new CategoryTitleBoxViewModel(name, Colors.WaterCategoryCreate);
            categoryModel.Clicked += CategoryClicked;
            Categories.Add(categoryModel);
        }

        UpdateCreateCategoryButton();
    }

    private void LoadRecipes()
    {
        // Every slot is cleared, including slots beyond the new category count, so a removed
        // category leaves no recipes behind. For example, going from 3 categories to 2 clears slot
        // 2, which is then not refilled.
        ClearRecipes();

        for (int i = 0; i < Categories.Count; i++)
        {
            // The category name is the key the file manager uses to find that category's recipes.
            ToneRecipeInfo[] recipes = mFileManager.LoadRecipeInfo(Categories[i].CategoryName);
            foreach (ToneRecipeInfo recipe in recipes)
            {
                var recipeModel = new ToneRecipeViewModel(recipe);
                recipeModel.Clicked += RecipeClicked;
                recipeModel.IsEnabled = true;
                Recipes[i].Add(recipeModel);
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

    /// <summary>
    /// The section opens only while the create button is selected and no delete mode is active.
    /// Deselecting the button, or clicking it during deletion, closes the section.
    /// </summary>
    private void ManageCategoryCreateSection()
    {
        if (CategoryCreateButton.IsSelected && WasteButton.State == WasteButtonStates.idle)
        {
            CategoryCreateSection.Open();
            return;
        }

        CategoryCreateSection.Close();
    }

    private void CategoryClicked(CategoryTitleBoxViewModel category)
    {
        // Category boxes from an earlier Load still carry this handler, and this check ignores
        // clicks from boxes no longer in Categories.
        if (Categories.Contains(category))
        {
            int categoryIndex = Categories.IndexOf(category);
            // A category's selected state is copied onto every recipe in the same-index slot, so
            // selecting a category selects all of its recipes.
            foreach (var recipe in Recipes[categoryIndex])
            {
                recipe.IsSelected = category.IsSelected;
            }

            UpdateButtons();
        }
    }

    private void RecipeClicked(ToneRecipeViewModel recipe)
    {
        // In loading mode a click only forwards the recipe's model to Selected and changes no
        // selection state.
        if (mIsLoadingMode)
        {
            Selected.Invoke(recipe.RecipeModel);
            return;
        }

        UpdateCategorySelection();
        UpdateButtons();
    }

    /// <summary>
    /// This can only clear a category's selection, never set it. If any recipe in its slot is
    /// deselected, the category is deselected; an empty category counts as all-selected and stays
    /// as it is.
    /// </summary>
    private void UpdateCategorySelection()
    {
        for (int i = 0; i < Categories.Count; i++)
        {
            bool allRecipesSelected = true;
            foreach (var recipe in Recipes[i])
            {
                if (!recipe.IsSelected)
                {
                    allRecipesSelected = false;
                }
            }

            if (!allRecipesSelected)
            {
                Categories[i].IsSelected = false;
            }
        }
    }

    private void UpdateButtons()
    {
        // Any selected recipe or selected category counts. Both buttons get the same event, and
        // each button's own state decides what it does with it.
        bool atLeastOneItemIsSelected = false;

        foreach (var recipes in Recipes)
        {
            foreach (var recipe in recipes)
            {
                if (recipe.IsSelected)
                {
                    atLeastOneItemIsSelected = true;
                }
            }
        }

        foreach (var category in Categories)
        {
            if (category.IsSelected)
            {
                atLeastOneItemIsSelected = true;
            }
        }

        if (atLeastOneItemIsSelected)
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
        // With MaxCategories 5 and 5 categories loaded, the create button is disabled; at 4 it is
        // enabled.
        if (Categories.Count >= mCategoryManager.MaxCategories)
        {
            CategoryCreateButton.IsEnabled = false;
        }
        else
        {
            CategoryCreateButton.IsEnabled = true;
        }
    }

    private void EnableDeletion()
    {
        // Resetting export to idle keeps only one mode active. DisableRecipeSelection must run
        // before EnableCategorySelection, because it sets loading mode back to true and the later
        // call sets it to false.
        ExportButton.State = WasteButtonStates.idle;
        DisableRecipeSelection();
        EnableCategorySelection();
    }

    /// <summary>
    /// Category boxes stay disabled here, so in export mode only single recipes can be selected.
    /// Loading mode is turned off after DisableRecipeSelection has turned it on.
    /// </summary>
    private void EnableExport()
    {
        WasteButton.State = WasteButtonStates.idle;
        DisableRecipeSelection();
        mIsLoadingMode = false;
    }

    private void EnableCategorySelection()
    {
        foreach (var category in Categories)
        {
            category.IsEnabled = true;
        }

        mIsLoadingMode = false;
    }

    /// <summary>
    /// Recipes are deselected and category boxes disabled, but each category's IsSelected flag is
    /// left untouched.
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

        foreach (var category in Categories)
        {
            category.IsEnabled = false;
        }

        mIsLoadingMode = true;
    }

    private void DeletionConfirmed()
    {
        // Deletion reads the selection flags, so it has to run before DisableRecipeSelection
        // clears them. Load then rebuilds both lists from storage.
        DeleteSelectedSetsAndCategories();
        
        DeleteConfirmationSection.Close();
        DisableRecipeSelection();
        WasteButton.Process(WasteButtonEvents.done);
        Load();
    }

    /// <summary>
    /// Selected recipe files are removed first, then selected categories by name through the
    /// category manager.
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

    /// <summary>
    /// Nothing is deleted. The section closes, selection is cleared and the waste button gets done,
    /// just as after a confirmed deletion.
    /// </summary>
    private void DeletionAbort()
    {
        DeleteConfirmationSection.Close();
        DisableRecipeSelection();
        WasteButton.Process(WasteButtonEvents.done);
    }

    private int GetAmountOfSelectedCategories()
    {
        int amountOfSelectedCategories = 0;
        foreach (var category in Categories)
        {
            if (category.IsSelected)
            {
                amountOfSelectedCategories++;
            }
        }

        return amountOfSelectedCategories;
    }

    /// <summary>
    /// Any exception from picking or importing is caught, which skips the reload. Only the recipes
    /// are reloaded, not the categories.
    /// </summary>
    private async void ImportRecipe()
    {
        try
        {
            string location = await FilePickerService.PickFileAsync();
            mFileManager.ImportRecipe(location);
            LoadRecipes();
        }
        catch (Exception)
        {
        }
    }

    private async void ExportRecipes()
    {
        // Storage locations of the selected recipes are collected from every category slot.
        // Selection is cleared and the button finished only after the export has been awaited.
        List<string> selectedRecipes = new List<string>(); 
        foreach (var recipes in Recipes)
        {
            foreach (var recipeModel in recipes)
            {
                if (recipeModel.IsSelected)
                {
                    selectedRecipes.Add(mFileManager.GetLocation(recipeModel.RecipeModel));
                }
            }
        }

        await RecipeExportService.ExportRecipesAsync(selectedRecipes);
        DisableRecipeSelection();
        ExportButton.Process(WasteButtonEvents.done);
    }
}
