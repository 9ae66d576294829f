/*
 * A bindable text input with a unit label, a maximum length and a validity flag. Unlike the typed
 * inputs, it neither parses nor validates Value itself: every change raises InputChanged, and the
 * owner decides validity and sets IsInputValid.
 */
using Tone.UI.MAUI.Services;


namespace Tone.UI.MAUI;

public class ValueInputViewModel : BaseViewModel
{
    private string mValue;
    private string mUnit;
    /// <summary>
    /// Defaults to 4 characters, the same default the other input view models use.
    /// </summary>
    private int mMaxLength = 4;
    private bool mIsInputValid = true;

    // ------------------------------------------------------------------

    public string Value
    {
        get => mValue;
        set
        {
            if (string.Equals(mValue, value))
            {
                return;
            }

            mValue = value;
            OnPropertyChanged(nameof(Value));

            InputChanged();
        }
    }

    public string Unit
    {
        get => mUnit;
        set
        {
            if (string.Equals(mUnit, value))
            {
                return;
            }

            mUnit = value;

            OnPropertyChanged(nameof(Unit));
        }
    }

    public int MaxLength
    {
        get => mMaxLength;
        set
        {
            if (mMaxLength == value)
            {
                return;
            }

            mMaxLength = value;

            OnPropertyChanged(nameof(MaxLength));
        }
    }

    public bool IsInputValid
    {
        get => mIsInputValid;
        set
        {
            if (mIsInputValid == value)
            {
                return;
            }

            mIsInputValid = value;

            OnPropertyChanged(nameof(IsInputInvalid));
            OnPropertyChanged(nameof(IsInputValid));
        }
    }

    /// <summary>
    /// The inverse is exposed separately so views can bind to it without a converter. The
    /// IsInputValid setter raises change notifications for both properties.
    /// </summary>
    public bool IsInputInvalid => !IsInputValid;

    // ------------------------------------------------------------------

    public event Action InputChanged = () => { };
}
