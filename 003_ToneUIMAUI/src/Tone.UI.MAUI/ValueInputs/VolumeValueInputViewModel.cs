/*
 * Holds a volume as entered text in the display unit chosen by the global unit manager and exposes
 * it as a number through Volume. Reading Volume validates the text, returns 0 when it is invalid,
 * and converts from unze when that unit is active; writing Volume converts the other way and
 * stores text. Edits that pass validation raise VolumeChanged, while writes made by this class are
 * guarded and stay silent. A unit change from the manager relabels the input and converts valid
 * text into the new unit.
 */
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services;

namespace Tone.UI.MAUI;

public class VolumeValueInputViewModel : BaseViewModel
{
    private string mInput;

    private bool mIsEnabled = true;

    /// <summary>
    /// Guards the class's own writes to Value so they do not raise VolumeChanged. For example,
    /// SetVolumeInMl(250) with a non-unze unit stores "250" without raising the event.
    /// </summary>
    private bool mIsUpdating = false;

    private string mUnit;

    private int mMaxLength = 4;

    private bool mIsInputValid = true;
    
    // ------------------------------------------------------------------
    
    public bool IsEnabled
    {
        get => mIsEnabled;
        set
        {
            if (mIsEnabled == value)
            {
                return;
            }
            
            mIsEnabled = value;
            OnPropertyChanged(nameof(IsEnabled));
        }
    }
    
    public string Value
    {
        get => mInput;
        set
        {
            if (string.Equals(mInput, value))
            {
                return;
            }

            mInput = value;

            // Volume is derived from the text, so its binding refreshes with every edit.
            OnPropertyChanged(nameof(Volume));
            OnPropertyChanged(nameof(Value));

            ValidateInput();

            // Only validated edits made outside an internal update raise VolumeChanged. Invalid
            // text is flagged through IsInputValid but is not reported as a change.
            if (IsInputValid && !mIsUpdating)
            {
                VolumeChanged();
            }
        }
    }

    public double Volume
    {
        get => GetVolumeInMl();
        set
        {
            // The comparison reads back the parsed and converted text, so writing the volume
            // already shown leaves Value untouched.
            if (Volume == value)
            {
                return;
            }

            SetVolumeInMl(value);
            OnPropertyChanged(nameof(Volume));
        }
    }

    public string Unit
    {
        get => mUnit;
        private set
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
            
            // Volume reads as 0 while the text is invalid, so its binding is refreshed whenever
            // validity changes.
            OnPropertyChanged(nameof(Volume));
            OnPropertyChanged(nameof(IsInputInvalid));
            OnPropertyChanged(nameof(IsInputValid));
        }
    }

    public bool IsInputInvalid => !IsInputValid;

    // ------------------------------------------------------------------

    public event Action VolumeChanged = () => { };

    // ------------------------------------------------------------------

    public VolumeValueInputViewModel(double volumeInMl)
    {
        SetVolumeInMl(volumeInMl);

        Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);

        UnitManager.Instance.VolumeUnitChanged += ChangeVolumeUnit;
    }

    // ------------------------------------------------------------------

    private double GetVolumeInMl()
    {
        // Validating first means text that fails validation is never parsed; such text yields 0.
        ValidateInput();

        if (IsInputValid)
        {
            if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            {
                return UnitValueConverter.ConvertVolumeValue(double.Parse(Value), VolumeUnits.gram);
            }
            
            return double.Parse(Value);
        }

        return 0;
    }

    private void SetVolumeInMl(double volume)
    {
        mIsUpdating = true;
        
        // In unze the number is converted into the display unit before being stored as text; other
        // units store it unchanged.
        if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
        {
            Value = UnitValueConverter.ConvertVolumeValue(volume, VolumeUnits.unze).ToString();
        }
        else
        {
            Value = volume.ToString();
        }

        mIsUpdating = false;
    }

    private void ValidateInput()
    {
        IsInputValid = NumericInputValidator.IsPositivNumeric(Value);
    }

    /// <summary>
    /// The unit manager calls this handler, and the label always follows the new unit.
    /// </summary>
    private void ChangeVolumeUnit(VolumeUnits volumeUnit)
    {
        Unit = UnitConverter.ToString(volumeUnit);

        if (IsInputValid)
        {
            mIsUpdating = true;

            // The shown number is converted toward the new unit and written back under the guard,
            // so VolumeChanged subscribers are not notified of this rewrite.
            var volumeInMl = double.Parse(Value);

            if (volumeUnit == VolumeUnits.unze)
            {
                Value = UnitValueConverter.ConvertVolumeValue(volumeInMl, VolumeUnits.unze).ToString();
            }
            else
            {
                Value = UnitValueConverter.ConvertVolumeValue(volumeInMl, VolumeUnits.gram).ToString();
            }
            
            mIsUpdating = false;
        }
    }
}
