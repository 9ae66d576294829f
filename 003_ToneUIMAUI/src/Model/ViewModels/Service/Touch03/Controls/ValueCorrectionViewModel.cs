/*
 * Edits two correction values, a flow calibration and a temperature offset, each through a text
 * input between plus and minus buttons. A button parses the current text, steps it by 0.001 for
 * flow or by 1 for temperature, and checks the range; if the result is valid, it writes the new
 * text and raises the matching callback. Typed input is checked through the input's InputChanged
 * event, which sets IsInputValid and raises the callback only for valid values. The Set methods
 * only write text and never call the callbacks themselves. AddAutoCalibrationValue adds an offset
 * to a flow value that is already valid.
 */
using System;
using Tone.Machine;
using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.Service.Touch03.Controls
{
    public class ValueCorrectionViewModel : BaseViewModel
    {
        #region Properties

        private ClickButtonViewModel flowCalibrationIncreaseButton;
        public ClickButtonViewModel FlowCalibrationIncreaseButton
        {
            get => flowCalibrationIncreaseButton;
            set
            {
                if (Equals(flowCalibrationIncreaseButton, value))
                {
                    return;
                }
                flowCalibrationIncreaseButton = value;
                OnPropertyChanged("FlowCalibrationIncreaseButton");
            }
        }

        private RecipeValueInputViewModel flowCalibrationValueInput;
        public RecipeValueInputViewModel FlowCalibrationValueInput
        {
            get => flowCalibrationValueInput;
            set
            {
                if (Equals(flowCalibrationValueInput, value))
                {
                    return;
                }
                flowCalibrationValueInput = value;
                OnPropertyChanged("FlowCalibrationValueInput");
            }
        }

        private ClickButtonViewModel flowCalibrationDecreaseButton;
        public ClickButtonViewModel FlowCalibrationDecreaseButton
        {
            get => flowCalibrationDecreaseButton;
            set
            {
                if (Equals(flowCalibrationDecreaseButton, value))
                {
                    return;
                }
                flowCalibrationDecreaseButton = value;
                OnPropertyChanged("FlowCalibrationDecreaseButton");
            }
        }

        private ClickButtonViewModel temperatureIncreaseButton;
        public ClickButtonViewModel TemperatureIncreaseButton
        {
            get => temperatureIncreaseButton;
            set
            {
                if (Equals(temperatureIncreaseButton, value))
                {
                    return;
                }
                temperatureIncreaseButton = value;
                OnPropertyChanged("TemperatureIncreaseButton");
            }
        }

        private RecipeValueInputViewModel temperatureValueInput;
        public RecipeValueInputViewModel TemperatureValueInput
        {
            get => temperatureValueInput;
            set
            {
                if (Equals(temperatureValueInput, value))
                {
                    return;
                }
                temperatureValueInput = value;
                OnPropertyChanged("TemperatureValueInput");
            }
        }

        private ClickButtonViewModel temperatureDecreaseButton;
        public ClickButtonViewModel TemperatureDecreaseButton
        {
            get => temperatureDecreaseButton;
            set
            {
                if (Equals(temperatureDecreaseButton, value))
                {
                    return;
                }
                temperatureDecreaseButton = value;
                OnPropertyChanged("TemperatureDecreaseButton");
            }
        }

        /// <summary>
        /// Bounds for the temperature correction only, inclusive at both ends. Flow uses
        /// FlowCalibrationParameter.MinValue and MaxValue instead.
        /// </summary>
        private readonly double maxCalibrationValue = 5.0;
        private readonly double minCalibrationValue = -5.0;

        #endregion Properties

        #region Events

        /// <summary>
        /// Public delegate fields with no-op defaults, so they can be invoked when nobody listens.
        /// Assigning to one replaces any earlier listener.
        /// </summary>
        public Action<double> FlowCalibrationChanged = (double value) => { };
        public Action<double> TemperatureCalibrationChanged = (double value) => { };

        #endregion Events

        #region Constructors

        public ValueCorrectionViewModel()
        {
            FlowCalibrationIncreaseButton = new ClickButtonViewModel("+");
            FlowCalibrationIncreaseButton.Clicked += IncreaseFlowCalibration;

            FlowCalibrationValueInput = new RecipeValueInputViewModel();
            // Limits typed flow text to five characters, which is enough for a value like 1.234;
            // the temperature input gets no such limit.
            FlowCalibrationValueInput.MaxLength = 5;
            FlowCalibrationValueInput.InputChanged += ValidateFlowCalibrationValueInput;

            FlowCalibrationDecreaseButton = new ClickButtonViewModel("-");
            FlowCalibrationDecreaseButton.Clicked += DecreaseFlowCalibration;

            TemperatureIncreaseButton = new ClickButtonViewModel("+");
            TemperatureIncreaseButton.Clicked += IncreaseTemperature;

            TemperatureValueInput = new RecipeValueInputViewModel();
            TemperatureValueInput.InputChanged += ValidateTemperatureCalibrationValueInput;

            TemperatureDecreaseButton = new ClickButtonViewModel("-");
            TemperatureDecreaseButton.Clicked += DecreaseTemperature;

            // Initial values: 1.0 rounds to 1 and shows as "1", and the temperature shows "0".
            SetFlowCalibration(1.0);
            SetTemperatureCalibration(0);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Enables the controls for value corrections
        /// </summary>
        public void Enable()
        {
            FlowCalibrationIncreaseButton.IsEnabled = true;
            FlowCalibrationValueInput.IsEnabled = true;
            FlowCalibrationDecreaseButton.IsEnabled = true;
            TemperatureIncreaseButton.IsEnabled = true;
            TemperatureValueInput.IsEnabled = true;
            TemperatureDecreaseButton.IsEnabled = true;
        }

        /// <summary>
        /// Disables the controls for value corrections
        /// </summary>
        public void Disable()
        {
            FlowCalibrationIncreaseButton.IsEnabled = false;
            FlowCalibrationValueInput.IsEnabled = false;
            FlowCalibrationDecreaseButton.IsEnabled = false;
            TemperatureIncreaseButton.IsEnabled = false;
            TemperatureValueInput.IsEnabled = false;
            TemperatureDecreaseButton.IsEnabled = false;
        }

        /// <summary>
        /// Sets the flow calibration to the provided value
        /// </summary>
        public void SetFlowCalibration(double value)
        {
            // round to three dezimals
            value = Math.Round(value, 3);
            FlowCalibrationValueInput.Value = value.ToString();
        }

        /// <summary>
        /// Shifts the current flow value by a computed offset. It does nothing unless the input is
        /// currently marked valid.
        /// </summary>
        public void AddAutoCalibrationValue(double value)
        {
            // Don't add to invalid values
            if (FlowCalibrationValueInput.IsInputValid)
            {
                double calibrationValue = Double.Parse(FlowCalibrationValueInput.Value);
                calibrationValue += value;
                // The text shows the rounded sum, but the callback below receives the unrounded
                // calibrationValue. For example, 1 plus 0.0004 shows "1" while 1.0004 is passed
                // on.
                FlowCalibrationValueInput.Value = Math.Round(calibrationValue, 3).ToString();

                // only update machine if calibration value is valid
                if (FlowCalibrationValueInput.IsInputValid)
                {
                    FlowCalibrationChanged(calibrationValue);
                }
            }
        }

        /// <summary>
        /// Sets the temperature calibration to the provided value
        /// </summary>
        public void SetTemperatureCalibration(double value)
        {
            // Unlike SetFlowCalibration, no rounding is applied, so 0.5 shows as "0.5" even though
            // the buttons step in whole units.
            TemperatureValueInput.Value = value.ToString();
        }

        private void IncreaseFlowCalibration()
        {
            try
            {
                String inputText = FlowCalibrationValueInput.Value;
                double value = System.Convert.ToDouble(inputText);
                value += 0.001;
                value = Math.Round(value, 3);

                if (IsFlowCalibrationValueValid(value))
                {
                    inputText = value.ToString();
                    FlowCalibrationValueInput.Value = inputText;
                    FlowCalibrationChanged(value);
                }
            }
            catch
            {
                // do not change value
            }
        }

        /// <summary>
        /// Mirror of IncreaseFlowCalibration with a 0.001 decrement. At the lower bound the step is
        /// refused and the text stays as it is.
        /// </summary>
        private void DecreaseFlowCalibration()
        {
            try
            {
                String inputText = FlowCalibrationValueInput.Value;
                double value = System.Convert.ToDouble(inputText);
                value -= 0.001;
                value = Math.Round(value, 3);

                if (IsFlowCalibrationValueValid(value))
                {
                    inputText = value.ToString();
                    FlowCalibrationValueInput.Value = inputText;
                    FlowCalibrationChanged(value);
                }
            }
            catch
            {
                // do not change value
            }
        }

        /// <summary>
        /// Steps by whole units without rounding. From "4" the result 5 is accepted, and from "5"
        /// the result 6 is refused. A typed 4.5 becomes 5.5, which fails the -5 to 5 range and is
        /// dropped.
        /// </summary>
        private void IncreaseTemperature()
        {
            try
            {
                String inputText = TemperatureValueInput.Value;
                double value = System.Convert.ToDouble(inputText);
                value++;

                if (IsTemperatureCalibrationValueValid(value))
                {
                    inputText = value.ToString();
                    TemperatureValueInput.Value = inputText;
                    TemperatureCalibrationChanged(value);
                }
            }
            catch
            {
                // do not change value
            }
        }

        /// <summary>
        /// Same rules going downward: "-4" becomes -5 and is accepted, while "-5" would give -6 and
        /// stays unchanged.
        /// </summary>
        private void DecreaseTemperature()
        {
            try
            {
                String inputText = TemperatureValueInput.Value;
                double value = System.Convert.ToDouble(inputText);
                value--;

                if (IsTemperatureCalibrationValueValid(value))
                {
                    inputText = value.ToString();
                    TemperatureValueInput.Value = inputText;
                    TemperatureCalibrationChanged(value);
                }
            }
            catch
            {
                // do not change value
            }
        }

        /// <summary>
        /// Runs on each InputChanged from the flow input. The text must pass IsPositivNumeric and
        /// fall within the FlowCalibrationParameter bounds before the callback is raised.
        /// IsInputValid is written in every case, so invalid text clears the flag that
        /// AddAutoCalibrationValue checks.
        /// </summary>
        private void ValidateFlowCalibrationValueInput()
        {
            bool isValidValue = false;
            if (NumericInputValidator.IsPositivNumeric(FlowCalibrationValueInput.Value))
            {
                if (IsFlowCalibrationValueValid(Double.Parse(FlowCalibrationValueInput.Value)))
                {
                    FlowCalibrationChanged(Double.Parse(FlowCalibrationValueInput.Value));
                    isValidValue = true;
                }
            }
            FlowCalibrationValueInput.IsInputValid = isValidValue;
        }

        /// <summary>
        /// Inclusive at both ends, so values exactly equal to MinValue or MaxValue are accepted.
        /// </summary>
        private Boolean IsFlowCalibrationValueValid(Double value)
        {
            if (value <= FlowCalibrationParameter.MaxValue && value >= FlowCalibrationParameter.MinValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as the flow check, but it uses IsNumeric rather than IsPositivNumeric and
        /// the -5 to 5 range; the range itself admits -3 but not -6.
        /// </summary>
        private void ValidateTemperatureCalibrationValueInput()
        {
            bool isValidValue = false;
            if (NumericInputValidator.IsNumeric(TemperatureValueInput.Value))
            {
                if (IsTemperatureCalibrationValueValid(Double.Parse(TemperatureValueInput.Value)))
                {
                    TemperatureCalibrationChanged(Double.Parse(TemperatureValueInput.Value));
                    isValidValue = true;
                }
            }

            TemperatureValueInput.IsInputValid = isValidValue;
        }

        private Boolean IsTemperatureCalibrationValueValid(Double value)
        {
            if (value <= maxCalibrationValue && value >= minCalibrationValue)
            {
                return true;
            }

            return false;
        }

        #endregion Methods
    }
}
