/*
 * Holds a volume entered either as a percentage or as an absolute amount, keeping the raw text in
 * Value and deriving numbers from it on demand. IsRelative decides whether the number is a percent
 * or an absolute volume, and it also sets the displayed unit. The global unit manager supplies the
 * absolute unit and notifies this instance when that unit changes. Text the user types is
 * validated and, if valid, raises VolumeChanged; writes made by this class set a guard flag so
 * they do not raise it.
 */
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services;

namespace Tone.UI.MAUI;

public class RelativVolumeValueInputViewModel : BaseViewModel
{
    private string mInput;

    private bool mIsEnabled = true;

    /// <summary>
    /// This is true only while the class writes Value itself, so those writes do not raise
    /// VolumeChanged.
    /// </summary>
    private bool mIsUpdating;

    private bool mIsRelative = true;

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
            // AbsoluteVolume and RelativeVolume are computed from Value, so their bindings are
            // refreshed whenever the text changes.
            OnPropertyChanged(nameof(AbsoluteVolume));
            OnPropertyChanged(nameof(RelativeVolume));
            OnPropertyChanged(nameof(Value));
            ValidateInput();

            // Invalid text is flagged but raises no event. Valid text that is not part of an
            // internal update raises VolumeChanged.
            if (IsInputValid && !mIsUpdating)
            {
                VolumeChanged();
            }
        }
    }

    public double AbsoluteVolume
    {
        // Reading this property re-validates Value and returns 0 for invalid text instead of
        // parsing it.
        get => GetAbsoluteVolumeInMl();
        set
        {
            // The comparison reads the getter, which parses the current text, so setting the
            // number already shown changes nothing.
            if (AbsoluteVolume == value)
            {
                return;
            }

            SetAbsoluteVolumeInMl(value);
            OnPropertyChanged(nameof(AbsoluteVolume));
        }
    }

    /// <summary>
    /// Returns the text read as a plain number, with no unit conversion, or 0 when the text is
    /// invalid.
    /// </summary>
    public double RelativeVolume => GetRelativeVolume();

    public bool IsRelative
    {
        get => mIsRelative;
        set
        {
            if (mIsRelative == value)
            {
                return;
            }

            mIsRelative = value;

            OnPropertyChanged(nameof(IsRelative));

            // Switching modes changes only the unit label. The text in Value is kept as it is, so
            // the same number is then read in the other mode.
            if (mIsRelative)
            {
                Unit = "%";
            }
            else
            {
                Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            }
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
            // The computed volumes are notified here so their bindings drop to 0 or recover as
            // soon as validity changes.
            OnPropertyChanged(nameof(AbsoluteVolume));
            OnPropertyChanged(nameof(RelativeVolume));
            OnPropertyChanged(nameof(IsInputInvalid));
            OnPropertyChanged(nameof(IsInputValid));
        }
    }

    public bool IsInputInvalid => !IsInputValid;

    // ------------------------------------------------------------------

    public event Action VolumeChanged = () => { };

    // ------------------------------------------------------------------

    public RelativVolumeValueInputViewModel(double volumeInMl)
    {
        // The starting volume is written as text in the manager's current absolute unit, even
        // though the unit label starts as percent.
        SetAbsoluteVolumeInMl(volumeInMl);

        Unit = "%";

        UnitManager.Instance.VolumeUnitChanged += ChangeVolumeUnit;
    }

    // ------------------------------------------------------------------

    private double GetAbsoluteVolumeInMl()
    {
        ValidateInput();

        if (IsInputValid)
        {
            // When the display unit is unze, the parsed text is passed to ConvertVolumeValue with
            // the gram target. Any other unit returns the parsed text directly.
            if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            {
                return UnitValueConverter.ConvertVolumeValue(double.Parse(Value), VolumeUnits.gram);
            }

            return double.Parse(Value);
        }

        return 0;
    }

    private void SetAbsoluteVolumeInMl(double volume)
    {
        // The guard is raised around the write, so the resulting Value change does not raise
        // VolumeChanged.
        mIsUpdating = true;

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

    private double GetRelativeVolume()
    {
        ValidateInput();

        if (IsInputValid)
        {
            return double.Parse(Value);
        }

        return 0;
    }

    private void ValidateInput()
    {
        IsInputValid = NumericInputValidator.IsPositivNumeric(Value);
    }

    private void ChangeVolumeUnit(VolumeUnits volumeUnit)
    {
        // In relative mode a unit change is ignored, because a percentage has no unit to convert.
        if (!mIsRelative)
        {
            Unit = UnitConverter.ToString(volumeUnit);

            if (IsInputValid)
            {
                mIsUpdating = true;

                // The current number is converted toward the new unit and written back under the
                // guard. Invalid text is left unchanged.
                var absoluteVolume = double.Parse(Value);

                if (volumeUnit == VolumeUnits.unze)
                {
                    Value = UnitValueConverter.ConvertVolumeValue(absoluteVolume, VolumeUnits.unze).ToString();
                }
                else
                {
                    Value = UnitValueConverter.ConvertVolumeValue(absoluteVolume, VolumeUnits.gram).ToString();
                }

                mIsUpdating = false;
            }
        }
    }
}
