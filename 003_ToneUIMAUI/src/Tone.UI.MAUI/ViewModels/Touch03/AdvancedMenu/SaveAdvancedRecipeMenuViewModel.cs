/*
 * Drives the dialog that saves an advanced recipe into a category. Categories come from a
 * CategoryManager rooted at the path service's advanced recipe location. They are loaded into the
 * selector once at construction and again on every Open, which also clears the error flag. The
 * save button passes the chosen or newly typed category to the advanced menu's SaveRecipeAsync,
 * creating the category first when the selector is in create mode. Failures are shown through
 * IsError and ErrorMessage, and closing raises Closed for the owner.
 */
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;
using Microsoft.Maui.Graphics;


namespace Tone.UI.MAUI.ViewModels.Touch03.AdvancedMenu;


public class SaveAdvancedRecipeMenuViewModel : BaseViewModel
{
    private Touch03PathService mPathService = new Touch03PathService();
    private AdvancedMenuViewModel mAdvancedMenu;
    private CategoryManager mCategoryManager;

    /// <summary>
    /// White at 75% opacity, used to dim whatever lies behind the dialog.
    /// </summary>
    private Color _semiTransparentBackground = new Color(1, 1, 1, 0.75f);
    public Color SemiTransparentBackground
    {
        get => _semiTransparentBackground;
        set { if (Equals(_semiTransparentBackground, value)) return; _semiTransparentBackground = value; OnPropertyChanged(); }
    }
        

    private bool _isOpen;
    public bool IsOpen
    {
        get => _isOpen;
        set { if (_isOpen == value) return; _isOpen = value; OnPropertyChanged(); }
    }


    private CategorySelectorViewModel _categorySelector;
    public CategorySelectorViewModel CategorySelector 
    { 
        get => _categorySelector; 
        set { if (Equals(_categorySelector, value)) return; _categorySelector = value; OnPropertyChanged(); }
    }
    private ClickButtonViewModel _saveButton;
    public ClickButtonViewModel SaveButton 
    {
        get => _saveButton; 
        set { if (Equals(_saveButton, value)) return; _saveButton = value; OnPropertyChanged(); }
    }
    private ClickButtonViewModel _closeButton;
    public ClickButtonViewModel CloseButton 
    { 
        get => _closeButton; 
        set { if (Equals(_closeButton, value)) return; _closeButton = value; OnPropertyChanged(); }
    }

    private bool _isError;
    public bool IsError
    {
        get => _isError;
        set { if (_isError == value) return; _isError = value; OnPropertyChanged(); }
    }


    private string _errorMessage;
    public string ErrorMessage
    {
        get => _errorMessage;
        set { if (string.Equals(_errorMessage, value)) return; _errorMessage = value; OnPropertyChanged(); }
    }


    public SaveAdvancedRecipeMenuViewModel(AdvancedMenuViewModel advancedMenu)
    {
        mCategoryManager = new CategoryManager(mPathService.AdvancedRecipeLocation);
        mAdvancedMenu = advancedMenu;
        var categories = mCategoryManager.LoadCategories();
        CategorySelector = new CategorySelectorViewModel(categories, 7);
        SaveButton = new ClickButtonViewModel("save");
        SaveButton.Clicked += Save;
        CloseButton = new ClickButtonViewModel("X");
        CloseButton.Clicked += Close;
    }

    public void Open()
    {
        IsOpen = true;
        IsError = false;
        // Reloading here picks up categories created by earlier saves since the selector was last
        // filled.
        var categories = mCategoryManager.LoadCategories();
        CategorySelector.UpdateCategories(categories);
    }

    public void Close()
    {
        IsOpen = false;
        // Raised on every Close, whether it comes from the X button or from a caller.
        Closed.Invoke();
    }

    /// <summary>
    /// Runs as an async void click handler that no caller awaits, so the catch below is the only
    /// place its errors are handled.
    /// </summary>
    private async void Save()
    {
        bool isNewCreatedCategorie = false;
        try
        {
            if (CategorySelector.IsCreateMode)
            {
                // The category is created before the recipe is saved into it, and the flag records
                // that the creation succeeded so the catch knows what to undo.
                mCategoryManager.CreateCategory(CategorySelector.NewCategory);
                isNewCreatedCategorie = true;
                await mAdvancedMenu.SaveRecipeAsync(CategorySelector.NewCategory);
            }
            else
            {
                await mAdvancedMenu.SaveRecipeAsync(CategorySelector.SelectedCategory);
            }
        }
        catch(Exception ex)
        {
            // Rolls back only what this call created. If CreateCategory itself threw, the flag is
            // still false and nothing is removed. If SaveRecipeAsync threw after the creation, the
            // new category is removed again.
            if(CategorySelector.IsCreateMode & isNewCreatedCategorie)
            {
                mCategoryManager.RemoveCategory(CategorySelector.NewCategory);
            }
            // The dialog stays open to show the message; IsError is only reset by the next Open,
            // because a successful save does not touch it.
            IsError = true;
            ErrorMessage = ex.Message;
        }
    }

    public event Action Closed;
}
