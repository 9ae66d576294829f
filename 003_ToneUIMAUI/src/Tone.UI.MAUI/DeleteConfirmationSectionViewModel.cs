/*
 * Drives a delete confirmation overlay with delete, cancel and close buttons. The constructor
 * forwards each button's click to the Confirmed, Abort or Closed event without changing any state
 * itself, so the owner must call Close to hide the section in response. Open shows the overlay and
 * picks a message from the number of selected categories passed in by the caller.
 */
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI;

public class DeleteConfirmationSectionViewModel : BaseViewModel
{
    private Color mSemiTransparentBackground = new(1.0f, 1.0f, 1.0f, 0.75f);

    /// <summary>
    /// Only Open and Close change this; button clicks leave it untouched.
    /// </summary>
    private bool mIsOpen = false;

    private string mConfirmationText = "";
    private ClickButtonViewModel mDeleteButton;
    private ClickButtonViewModel mAbortButton;
    private ClickButtonViewModel mCloseButton;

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
    
    public string ConfirmationText
    {
        get => mConfirmationText;
        set
        {
            if (string.Equals(mConfirmationText, value))
            {
                return;
            }

            mConfirmationText = value;

            OnPropertyChanged(nameof(ConfirmationText));
        }
    }

    public ClickButtonViewModel DeleteButton
    {
        get => mDeleteButton;
        set
        {
            if (Equals(mDeleteButton, value))
            {
                return;
            }

            mDeleteButton = value;

            OnPropertyChanged(nameof(DeleteButton));
        }
    }

    public ClickButtonViewModel AbortButton
    {
        get => mAbortButton;
        set
        {
            if (Equals(mAbortButton, value))
            {
                return;
            }

            mAbortButton = value;

            OnPropertyChanged(nameof(AbortButton));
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

    // ----------------------------------------------------------------------

    public event Action Confirmed = () => { };

    public event Action Abort = () => { };
    
    public event Action Closed = () => { };

    // ----------------------------------------------------------------------

    public DeleteConfirmationSectionViewModel()
    {
        // Each lambda reads the event when the button is clicked, so handlers subscribed after
        // construction still receive the click.
        DeleteButton = new ClickButtonViewModel("delete");
        DeleteButton.Clicked += () => Confirmed();

        AbortButton = new ClickButtonViewModel("cancel");
        AbortButton.Clicked += () => Abort();

        CloseButton = new ClickButtonViewModel("X");
        CloseButton.Clicked += () => Closed();
    }

    /// <summary>
    /// The count only chooses the wording: 3 selects the plural category message, 1 the singular
    /// one.
    /// </summary>
    public void Open(int nSelectedCategories)
    {
        IsOpen = true;
        
        UpdateConfirmationText(nSelectedCategories);
    }

    public void Close()
    {
        IsOpen = false;
    }

    private void UpdateConfirmationText(int nSelectedCategories)
    {
        // Zero selected categories is treated as deleting recipes rather than categories, so the
        // recipe-only message is used.
        if (nSelectedCategories == 0)
        {
            ConfirmationText = "Are you sure you want to delete these recipes?";
        }
        else if (nSelectedCategories == 1)
        {
            ConfirmationText = "Are you sure you want to delete this category and all it's recipes?";
        }
        else
        {
            ConfirmationText = "Are you sure you want to delete these categories and all it's recipes?";
        }
    }
}
