/*
 * Drives the overlay where a water recipe is named, given a category and saved. The constructor
 * builds the name input, loads categories from the water recipe location into the selector, and
 * wires the save and close buttons. Saving hands the chosen or newly created category to the
 * owning WaterMenuViewModel, which reads the name from RecipeNameInput and closes this overlay on
 * success. Any exception from that path instead shows its message through IsError and
 * ErrorMessage. Close raises Closed so the owner can reset its save button.
 */
using System.Runtime.CompilerServices;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Exceptions;
using Color = Microsoft.Maui.Graphics.Color;

namespace Tone.UI.MAUI.Touch04;

public class SaveWaterRecipeMenuViewModel : BaseViewModel
{
    private WaterMenuViewModel mWaterMenu;
    
    private Touch04PathService mPathService;
    private CategoryManager mCategoryManager;

    public event System.Action? Closed;

    private Color _SemiTransparentBackground = new Color(1, 1, 1, 0.75f);
    public Color SemiTransparentBackground
    {
        get => _SemiTransparentBackground;
        set
        {
            if (Equals(_SemiTransparentBackground, value)) return;
            _SemiTransparentBackground = value;
            OnPropertyChanged();
        }
    }

    private bool _IsOpen;
    public bool IsOpen
    {
        get => _IsOpen;
        set
        {
            if (_IsOpen == value) return;
            _IsOpen = value;
            OnPropertyChanged();
        }
    }

    private RecipeNameInputViewModel _RecipeNameInput = default!;
    public RecipeNameInputViewModel RecipeNameInput
    {
        get => _RecipeNameInput;
        set
        {
            if (Equals(_RecipeNameInput, value)) return;
            _RecipeNameInput = value;
            OnPropertyChanged();
        }
    }
    
    private CategorySelectorViewModel _CategorySelector = default!;
    public CategorySelectorViewModel CategorySelector
    {
        get => _CategorySelector;
        set
        {
            if (Equals(_CategorySelector, value)) return;
            _CategorySelector = value;
            OnPropertyChanged();
        }
    }

    private ClickButtonViewModel _SaveButton = default!;
    public ClickButtonViewModel SaveButton
    {
        get => _SaveButton;
        set
        {
            if (Equals(_SaveButton, value)) return;
            _SaveButton = value;
            OnPropertyChanged();
        }
    }

    private ClickButtonViewModel _CloseButton = default!;
    public ClickButtonViewModel CloseButton
    {
        get => _CloseButton;
        set
        {
            if (Equals(_CloseButton, value)) return;
            _CloseButton = value;
            OnPropertyChanged();
        }
    }

    private bool _IsError;
    public bool IsError
    {
        get => _IsError;
        set
        {
            if (_IsError == value) return;
            _IsError = value;
            OnPropertyChanged();
        }
    }

    private string _ErrorMessage = default!;
    public string ErrorMessage
    {
        get => _ErrorMessage;
        set
        {
            if (string.Equals(_ErrorMessage, value, StringComparison.Ordinal)) return;
            _ErrorMessage = value;
            OnPropertyChanged();
        }
    }

    public SaveWaterRecipeMenuViewModel(WaterMenuViewModel waterMenu, PathServiceBase pathService)
    {
        mWaterMenu = waterMenu;

        // The hard cast requires the Touch04 path service; passing any other PathServiceBase makes
        // the constructor throw InvalidCastException.
        mPathService = (Touch04PathService)pathService;

        RecipeNameInput = new RecipeNameInputViewModel("name recipe");

        mCategoryManager = new CategoryManager(mPathService.WaterRecipeLocation);
        var categories = mCategoryManager.LoadCategories();
        CategorySelector = new CategorySelectorViewModel(categories, 7);

        SaveButton = new ClickButtonViewModel("save");
        SaveButton.Clicked += Save;

        CloseButton = new ClickButtonViewModel("X");
        CloseButton.Clicked += Close;
    }

    /// <summary>
    /// Reloads the categories on every open so that ones created by earlier saves appear, and
    /// clears any error left from the last attempt.
    /// </summary>
    public void Open()
    {
        IsOpen = true;
        IsError = false;
        var categories = mCategoryManager.LoadCategories();
        CategorySelector.UpdateCategories(categories);
    }

    /// <summary>
    /// Closed fires on every call, whether the close came from the X button, a successful save or
    /// the owning menu.
    /// </summary>
    public void Close()
    {
        IsOpen = false;
        Closed?.Invoke();
    }

    /// <summary>
    /// As an async void handler nothing awaits it, so every exception must be handled inside; the
    /// catch below covers the category creation and the awaited save.
    /// </summary>
    private async void Save()
    {
        // Set only after CreateCategory returns, so that when creating the category itself throws,
        // the catch does not remove a category this call never made.
        var isNewCreatedCategorie = false;

        try
        {
            if (CategorySelector.IsCreateMode)
            {
                mCategoryManager.CreateCategory(CategorySelector.NewCategory);
                isNewCreatedCategorie = true;
                await mWaterMenu.SaveRecipeAsync(CategorySelector.NewCategory);
            }
            else
            {
                await mWaterMenu.SaveRecipeAsync(CategorySelector.SelectedCategory);
            }
        }
        catch (Exception e)
        {
            // Rolls back the category made for this save when saving into it fails, leaving the
            // category list as it was before the attempt.
            if (CategorySelector.IsCreateMode && isNewCreatedCategorie)
            {
                mCategoryManager.RemoveCategory(CategorySelector.NewCategory);
            }

            // The message of whatever was thrown is shown as is, including the "Input is invalid"
            // text raised by the owner's input check.
            IsError = true;
            ErrorMessage = e.Message;
        }
    }
}
