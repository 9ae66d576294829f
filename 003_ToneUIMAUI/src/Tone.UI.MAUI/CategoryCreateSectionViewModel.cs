/*
 * Backs a semi-transparent overlay for creating a category. The constructor builds a category
 * manager for the given path, a name input, and save and close buttons whose Clicked events are
 * wired to Save and Close. Open resets the section to a visible, error-free state with an empty
 * name. Save passes the entered name to the manager; on success it raises Created and closes, and
 * on failure it keeps the section open and shows the exception message. Listeners learn the
 * outcome only through the Created and Closed events.
 */
using Microsoft.Maui.Graphics;
using Tone.Recipe.Database.Bases;

namespace Tone.UI.MAUI;

public class CategoryCreateSectionViewModel : BaseViewModel
{
    private CategoryManager mCategoryManager;

    /// <summary>
    /// White at 75% alpha, so the content behind the overlay stays faintly visible.
    /// </summary>
    private Color mSemiTransparentBackground = new(1.0f, 1.0f, 1.0f, 0.75f);

    private bool mIsOpen = false;

    private RecipeNameInputViewModel mNameInput;
    private ClickButtonViewModel mSaveButton;
    private ClickButtonViewModel mCloseButton;

    /// <summary>
    /// IsError and ErrorMessage are set together by Save when it fails. Only Open clears IsError,
    /// and ErrorMessage keeps its last text until the next failure replaces it.
    /// </summary>
    private bool mIsError = false;
    private string mErrorMessage;

    // ----------------------------------------------------------------------

    public Color SemiTransparentBackground
    {
        get => mSemiTransparentBackground;
        set
        {
            if (Equals(mSemiTransparentBackground, value))
            {
                return;
            }

            mSemiTransparentBackground = value;
            OnPropertyChanged(nameof(SemiTransparentBackground));
        }
    }

    public bool IsOpen
    {
        get => mIsOpen;
        set
        {
            if (mIsOpen == value)
            {
                return;
            }

            mIsOpen = value;
            OnPropertyChanged(nameof(IsOpen));
        }
    }

    public RecipeNameInputViewModel NameInput
    {
        get => mNameInput;
        set
        {
            if (Equals(mNameInput, value))
            {
                return;
            }

            mNameInput = value;

            OnPropertyChanged(nameof(NameInput));
        }
    }

    public ClickButtonViewModel SaveButton
    {
        get => mSaveButton;
        set
        {
            if (Equals(mSaveButton, value))
            {
                return;
            }

            mSaveButton = value;

            OnPropertyChanged(nameof(SaveButton));
        }
    }

    public ClickButtonViewModel CloseButton
    {
        get => mCloseButton;
        set
        {
            if (Equals(mCloseButton, value))
            {
                return;
            }

            mCloseButton = value;

            OnPropertyChanged(nameof(CloseButton));
        }
    }

    public bool IsError
    {
        get => mIsError;
        set
        {
            if (mIsError == value)
            {
                return;
            }
            
            mIsError = value;
            
            OnPropertyChanged(nameof(IsError));
        }
    }

    public string ErrorMessage
    {
        get => mErrorMessage;
        set
        {
            if (string.Equals(mErrorMessage, value))
            {
                return;
            }

            mErrorMessage = value;

            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    // ----------------------------------------------------------------------

    public event Action Created = () => { };

    /// <summary>
    /// Both events start with an empty handler, so raising them with no subscribers does not throw.
    /// </summary>
    public event Action Closed = () => { };

    // ----------------------------------------------------------------------

    public CategoryCreateSectionViewModel(string categoryPath)
    {
        mCategoryManager = new CategoryManager(categoryPath);

        NameInput = new RecipeNameInputViewModel("Create new category");
        SaveButton = new ClickButtonViewModel("save");
        SaveButton.Clicked += Save;
        CloseButton = new ClickButtonViewModel("X");
        CloseButton.Clicked += Close;
    }
    
    /// <summary>
    /// Name is reset to an empty string so text from an earlier attempt is cleared. IsError is also
    /// cleared so a previous failure message is hidden when the section is reopened.
    /// </summary>
    public void Open()
    {
        IsOpen = true;
        IsError = false;
        NameInput.Name = "";
    }

    /// <summary>
    /// Hides the section and notifies listeners. This is reached from the close button and after a
    /// successful save.
    /// </summary>
    public void Close()
    {
        IsOpen = false;
        
        Closed();
    }
    
    /// <summary>
    /// If CreateCategory throws, the exception is caught and its message is shown. Created is then
    /// not raised and the section stays open, so the user can change the name and press save again.
    /// </summary>
    private void Save()
    {
        try
        {
            mCategoryManager.CreateCategory(NameInput.Name);
            
            Created();
            Close();
            Closed();
        }
        catch (Exception exception)
        {
            IsError = true;
            
            ErrorMessage = exception.Message;
        }
    }
}
