/*
 * Holds a temperature as entered text in the display unit chosen by the global unit manager, and
 * exposes it in Celsius through Temperature. Reading Temperature converts from Fahrenheit when
 * that is the current unit, and writing it converts the other way before storing text. User edits
 * that pass validation raise TemperatureChanged, while writes made by this class set a guard flag
 * and stay silent. When the manager's unit changes, the unit label is updated and valid text is
 * converted into the new unit.
 */
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services;

namespace Tone.UI.MAUI;

public class TemperatureValueInputViewModel : BaseViewModel
{
    private string mInput;

    private bool mIsEnabled = true;

    /// <summary>
    /// This is set only around the class's own writes to Value, so those writes do not raise
    /// TemperatureChanged.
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
            // Temperature is derived from the text, so its binding is refreshed before validation
            // runs.
            OnPropertyChanged(nameof(Temperature));
            OnPropertyChanged(nameof(Value));
            ValidateInput();

            if (IsInputValid && !mIsUpdating)
            {
                TemperatureChanged();
            }
        }
    }

    public double Temperature
    {
        // This getter parses Value directly, without checking IsInputValid first.
        get => GetTemperatureInCelsius();
        set
        {
            // The comparison reads the current Celsius value, so assigning the temperature already
            // shown does nothing.
            if (Temperature == value)
            {
                return;
            }

            SetTemperatureInCelsius(value);
            OnPropertyChanged(nameof(Temperature));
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
            OnPropertyChanged(nameof(IsInputInvalid));
            OnPropertyChanged(nameof(IsInputValid));
        }
    }

    public bool IsInputInvalid => !IsInputValid;

    // ------------------------------------------------------------------

    public event Action TemperatureChanged = () => { };

    // ------------------------------------------------------------------

    public TemperatureValueInputViewModel(double temperatureInCelsius)
    {
        // The initial temperature is written through the guarded setter, so constructing the
        // instance never raises TemperatureChanged.
        SetTemperatureInCelsius(temperatureInCelsius);

        // The unit label comes from the manager's current unit, which is the same unit
        // SetTemperatureInCelsius just used.
        Unit = UnitConverter.ToString(UnitManager.Instance.TemperatureUnit);

        UnitManager.Instance.TemperatureUnitChanged += ChangeTemperatureUnit;
    }

    // ------------------------------------------------------------------

    private double GetTemperatureInCelsius()
    {
        // In Fahrenheit the text is converted to Celsius; in any other unit the parsed text is
        // returned unchanged.
        if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.fahrenheit)
        {
            return UnitValueConverter.ConvertTemperatueValue(double.Parse(Value), TemperatureUnits.celcius);
        }

        return double.Parse(Value);
    }

    private void SetTemperatureInCelsius(double temperature)
    {
        mIsUpdating = true;

        if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.fahrenheit)
        {
            Value = UnitValueConverter.ConvertTemperatueValue(temperature, TemperatureUnits.fahrenheit).ToString();
        }
        else
        {
            Value = temperature.ToString();
        }

        mIsUpdating = false;
    }

    private void ValidateInput()
    {
        IsInputValid = NumericInputValidator.IsPositivNumeric(Value);
    }

    private void ChangeTemperatureUnit(TemperatureUnits temperatureUnit)
    {
        Unit = UnitConverter.ToString(temperatureUnit);

        // Invalid text has no number to convert, so only the label changes.
        if (IsInputValid)
        {
            mIsUpdating = true;

            var celsiusTemperature = double.Parse(Value);

            // The shown number is passed to the converter with the new unit as the target. The
            // result replaces the text without raising TemperatureChanged.
            if (temperatureUnit == TemperatureUnits.fahrenheit)
            {
                Value = UnitValueConverter.ConvertTemperatueValue(celsiusTemperature, TemperatureUnits.fahrenheit).ToString();
            }
            else
            {
                Value = UnitValueConverter.ConvertTemperatueValue(celsiusTemperature, TemperatureUnits.celcius).ToString();
            }

            mIsUpdating = false;
        }
    }
}
