/*
 * Holds temperature calibration factors for two heaters, each edited through a text field and a
 * plus and a minus button that step by 0.01. The three arrays are parallel: index 0 and index 1
 * address the same heater in each. Button steps and typed values are accepted only inside 0.7 to
 * 1.3 inclusive, and each accepted value is reported with its heater index through
 * TemperatureCalibrationChanged. Both fields start at 1.0, and Enable and Disable switch all six
 * controls together.
 */
using System;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;
using Tone.UI.MAUI.Services;

namespace Tone.UI.MAUI.ViewModels.Service.Touch04.Controls
{
    public class TemperatureCorrectionViewModel : BaseViewModel
    {
        private ClickButtonViewModel[] mTemperatureIncreaseButton;
        public ClickButtonViewModel[] TemperatureIncreaseButton
        {
            get { return mTemperatureIncreaseButton; }
            set
            {
                if (Equals(TemperatureIncreaseButton, value))
                    return;

                mTemperatureIncreaseButton = value;
                OnPropertyChanged(nameof(TemperatureIncreaseButton));
            }
        }

        private RecipeValueInputViewModel[] mTemperatureValueInput;
        public RecipeValueInputViewModel[] TemperatureValueInput
        {
            get { return mTemperatureValueInput; }
            set
            {
                if (Equals(TemperatureValueInput, value))
                    return;

                mTemperatureValueInput = value;
                OnPropertyChanged(nameof(TemperatureValueInput));
            }
        }

        private ClickButtonViewModel[] mTemperatureDecreaseButton;
        public ClickButtonViewModel[] TemperatureDecreaseButton
        {
            get { return mTemperatureDecreaseButton; }
            set
            {
                if (Equals(TemperatureDecreaseButton, value))
                    return;

                mTemperatureDecreaseButton = value;
                OnPropertyChanged(nameof(TemperatureDecreaseButton));
            }
        }

        /// <summary>
        /// Sizes the arrays only; the constructor, Enable and Disable address indexes 0 and 1
        /// directly, so changing this value alone does not add or remove heaters.
        /// </summary>
        private readonly int nHeater = 2;

        /// <summary>
        /// Inclusive bounds checked by IsTemperatureCalibrationValueValid for both button steps and
        /// typed input.
        /// </summary>
        private readonly double maxCalibrationValue = 1.3;
        private readonly double minCalibrationValue = 0.7;

        /// <summary>
        /// Starts as an empty lambda so Invoke needs no null check; the int is the heater index.
        /// </summary>
        public Action<int, double> TemperatureCalibrationChanged = (int index, double value) => { };

        public TemperatureCorrectionViewModel()
        {
            TemperatureIncreaseButton = new ClickButtonViewModel[nHeater];
            TemperatureIncreaseButton[0] = new ClickButtonViewModel("+");
            TemperatureIncreaseButton[0].Clicked += () => IncreaseTemperature(0);
            TemperatureIncreaseButton[1] = new ClickButtonViewModel("+");
            TemperatureIncreaseButton[1].Clicked += () => IncreaseTemperature(1);

            TemperatureValueInput = new RecipeValueInputViewModel[nHeater];
            TemperatureValueInput[0] = new RecipeValueInputViewModel();
            TemperatureValueInput[0].MaxLength = 5;
            // Each lambda captures a fixed index, so one validator serves both fields.
            TemperatureValueInput[0].InputChanged += () => ValidateTemperatureCalibrationValueInput(0);
            TemperatureValueInput[1] = new RecipeValueInputViewModel();
            TemperatureValueInput[1].MaxLength = 5;
            TemperatureValueInput[1].InputChanged += () => ValidateTemperatureCalibrationValueInput(1);

            TemperatureDecreaseButton = new ClickButtonViewModel[nHeater];
            TemperatureDecreaseButton[0] = new ClickButtonViewModel("-");
            TemperatureDecreaseButton[0].Clicked += () => DecreaseTemperature(0);
            TemperatureDecreaseButton[1] = new ClickButtonViewModel("-");
            TemperatureDecreaseButton[1].Clicked += () => DecreaseTemperature(1);

            // Both heaters start at 1.0; these calls only set the text and do not raise
            // TemperatureCalibrationChanged themselves.
            SetTemperatureCalibration(0, 1.0);
            SetTemperatureCalibration(1, 1.0);
        }

        public void Enable()
        {
            TemperatureIncreaseButton[0].IsEnabled = true;
            TemperatureValueInput[0].IsEnabled = true;
            TemperatureDecreaseButton[0].IsEnabled = true;
            TemperatureIncreaseButton[1].IsEnabled = true;
            TemperatureValueInput[1].IsEnabled = true;
            TemperatureDecreaseButton[1].IsEnabled = true;
        }

        public void Disable()
        {
            TemperatureIncreaseButton[0].IsEnabled = false;
            TemperatureValueInput[0].IsEnabled = false;
            TemperatureDecreaseButton[0].IsEnabled = false;
            TemperatureIncreaseButton[1].IsEnabled = false;
            TemperatureValueInput[1].IsEnabled = false;
            TemperatureDecreaseButton[1].IsEnabled = false;
        }

        /// <summary>
        /// The index must be 0 or 1, or the array access throws. Writes value.ToString() in the
        /// current culture without a range check and without raising the change event.
        /// </summary>
        public void SetTemperatureCalibration(int index, double value) => TemperatureValueInput[index].Value = value.ToString();

        private void IncreaseTemperature(int index)
        {
            try
            {
                var valueString = TemperatureValueInput[index].Value;
                var value = Convert.ToDouble(valueString);
                value += 0.01;
                if (IsTemperatureCalibrationValueValid(value))
                {
                    valueString = value.ToString();
                    TemperatureValueInput[index].Value = valueString;
                    TemperatureCalibrationChanged.Invoke(index, value);
                }
            }
            catch { }
        }

        /// <summary>
        /// Mirror of IncreaseTemperature stepping down: 0.7 would become 0.69 and be rejected.
        /// </summary>
        private void DecreaseTemperature(int index)
        {
            try
            {
                var valueString = TemperatureValueInput[index].Value;
                var value = Convert.ToDouble(valueString);
                value -= 0.01;
                if (IsTemperatureCalibrationValueValid(value))
                {
                    valueString = value.ToString();
                    TemperatureValueInput[index].Value = valueString;
                    TemperatureCalibrationChanged.Invoke(index, value);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on every edit. The value is reported only when the text is numeric and in range,
        /// and the field's valid flag is set either way, so out-of-range text such as 1.5 marks the
        /// field invalid without reporting anything.
        /// </summary>
        private void ValidateTemperatureCalibrationValueInput(int index)
        {
            bool isInputValid = false;

            if (NumericInputValidator.IsNumeric(TemperatureValueInput[index].Value) && IsTemperatureCalibrationValueValid(double.Parse(TemperatureValueInput[index].Value)))
            {
                TemperatureCalibrationChanged.Invoke(index, double.Parse(TemperatureValueInput[index].Value));
                isInputValid = true;
            }

            TemperatureValueInput[index].IsInputValid = isInputValid;
        }

        private bool IsTemperatureCalibrationValueValid(double value)
        {
            if (value <= maxCalibrationValue && value >= minCalibrationValue)
                return true;
            return false;
        }
    }
}
