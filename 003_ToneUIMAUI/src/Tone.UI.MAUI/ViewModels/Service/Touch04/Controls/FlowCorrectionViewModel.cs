/*
 * Holds the flow calibration factor of two flowmeters, each edited through a text input placed
 * between a + button and a - button. The buttons step the value by 0.001 within the
 * FlowCalibrationParameter limits. Typed input is accepted only if it is a positive number inside
 * those limits. Both paths report the new value with its flowmeter index through
 * FlowCalibrationChanged, while SetFlowCalibration and AddAutoCalibrationValue let the owning menu
 * write machine values and auto-calibration offsets into the inputs.
 */
using System;
using Tone.Machine.New.Parameters;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.Service.Touch04.Controls
{
    public class FlowCorrectionViewModel : BaseViewModel
    {
        private ClickButtonViewModel[]? _FlowCalibrationIncreaseButtons;

        public ClickButtonViewModel[]? FlowCalibrationIncreaseButtons
        {
            get { return _FlowCalibrationIncreaseButtons; }
            set
            {
                if (object.Equals(FlowCalibrationIncreaseButtons, value))
                    return;
                _FlowCalibrationIncreaseButtons = value;
                OnPropertyChanged(nameof(FlowCalibrationIncreaseButtons));
            }
        }



        private RecipeValueInputViewModel[]? _FlowCalibrationValueInputs;

        public RecipeValueInputViewModel[]? FlowCalibrationValueInputs
        {
            get { return _FlowCalibrationValueInputs; }
            set
            {
                if (object.Equals(FlowCalibrationValueInputs, value))
                    return;
                _FlowCalibrationValueInputs = value;
                OnPropertyChanged(nameof(FlowCalibrationValueInputs));
            }
        }



        private ClickButtonViewModel[]? _FlowCalibrationDecreaseButtons;

        public ClickButtonViewModel[]? FlowCalibrationDecreaseButtons
        {
            get { return _FlowCalibrationDecreaseButtons; }
            set
            {
                if (object.Equals(FlowCalibrationDecreaseButtons, value))
                    return;
                _FlowCalibrationDecreaseButtons = value;
                OnPropertyChanged(nameof(FlowCalibrationDecreaseButtons));
            }
        }



        /// <summary>
        /// Length of every per-flowmeter array. The constructor fills indices 0 and 1 by hand, so
        /// changing this number alone does not add controls.
        /// </summary>
        private readonly int nFlowmeters = 2;

        /// <summary>
        /// No-op default, so the handlers can invoke it without subscribers; the menu subscribes to
        /// send each value to the machine.
        /// </summary>
        public Action<int, double> FlowCalibrationChanged = (int index, double value) => { };



        public FlowCorrectionViewModel()
        {
            FlowCalibrationIncreaseButtons = new ClickButtonViewModel[nFlowmeters];
            FlowCalibrationIncreaseButtons[0] = new ClickButtonViewModel("+");
            // Each lambda captures a literal index, which binds the control to one flowmeter.
            FlowCalibrationIncreaseButtons[0].Clicked += () => IncreaseFlowCalibration(0);

            FlowCalibrationIncreaseButtons[1] = new ClickButtonViewModel("+");
            FlowCalibrationIncreaseButtons[1].Clicked += () => IncreaseFlowCalibration(1);



            FlowCalibrationValueInputs = new RecipeValueInputViewModel[nFlowmeters];
            FlowCalibrationValueInputs[0] = new RecipeValueInputViewModel();
            FlowCalibrationValueInputs[0].MaxLength = 5;
            FlowCalibrationValueInputs[0].InputChanged += () => ValidateFlowCalibrationValueInput(0);

            FlowCalibrationValueInputs[1] = new RecipeValueInputViewModel();
            FlowCalibrationValueInputs[1].MaxLength = 5;
            FlowCalibrationValueInputs[1].InputChanged += () => ValidateFlowCalibrationValueInput(1);



            FlowCalibrationDecreaseButtons = new ClickButtonViewModel[nFlowmeters];
            FlowCalibrationDecreaseButtons[0] = new ClickButtonViewModel("-");
            FlowCalibrationDecreaseButtons[0].Clicked += () => DecreaseFlowCalibration(0);

            FlowCalibrationDecreaseButtons[1] = new ClickButtonViewModel("-");
            FlowCalibrationDecreaseButtons[1].Clicked += () => DecreaseFlowCalibration(1);

            // Both inputs start at a factor of 1.
            SetFlowCalibration(1, 1);
            SetFlowCalibration(0, 1);
        }

        public void Enable()
        {
            for (int i = 0; i < nFlowmeters; i++)
            {
                FlowCalibrationIncreaseButtons[i].IsEnabled = true;
                FlowCalibrationValueInputs[i].IsEnabled = true;
                FlowCalibrationDecreaseButtons[i].IsEnabled = true;
            }
        }

        public void Disable()
        {
            for (int i = 0; i < nFlowmeters; i++)
            {
                FlowCalibrationIncreaseButtons[i].IsEnabled = false;
                FlowCalibrationValueInputs[i].IsEnabled = false;
                FlowCalibrationDecreaseButtons[i].IsEnabled = false;
            }
        }



        /// <summary>
        /// Rounds to three decimals before writing the text, so 1.23456 becomes "1.235". No range
        /// check is done here, and an index other than 0 or 1 throws IndexOutOfRangeException.
        /// </summary>
        public void SetFlowCalibration(int index, double value)
        {
            value = Math.Round(value, 3);
            FlowCalibrationValueInputs[index].Value = value.ToString();
        }

        /// <summary>
        /// Adds an auto-calibration offset to the current factor, so 1 plus 0.25 becomes "1.25".
        /// Nothing is added while the input holds invalid text, and the sum is not range-checked
        /// here.
        /// </summary>
        public void AddAutoCalibrationValue(int index, double value)
        {
            if (FlowCalibrationValueInputs[index].IsInputValid == true)
            {
                double flowCalibrationValue = double.Parse(FlowCalibrationValueInputs[index].Value);
                flowCalibrationValue += value;
                FlowCalibrationValueInputs[index].Value = Math.Round(flowCalibrationValue, 3).ToString();
            }
        }



        private void IncreaseFlowCalibration(int index)
        {
            try
            {
                string value = FlowCalibrationValueInputs[index].Value;
                // Parses with the current culture, the same culture the ToString below writes
                // with.
                double doubleValue = Convert.ToDouble(value);

                doubleValue += 0.001;
                // Rounding after the step removes floating-point residue, so 1 + 0.001 is stored
                // as 1.001 and not as a nearby value with trailing digits.
                doubleValue = Math.Round(doubleValue, 3);

                // A step that would leave the inclusive limits is dropped silently. Unparsable
                // text is dropped the same way through the empty catch.
                if (IsFlowCalibrationValueValid(doubleValue))
                {
                    value = doubleValue.ToString();
                    FlowCalibrationValueInputs[index].Value = value;
                    FlowCalibrationChanged(index, doubleValue);
                }
            }
            catch
            { }
        }

        private void DecreaseFlowCalibration(int index)
        {
            try
            {
                string value = FlowCalibrationValueInputs[index].Value;
                double doubleValue = Convert.ToDouble(value);

                doubleValue -= 0.001;
                doubleValue = Math.Round(doubleValue, 3);

                if (IsFlowCalibrationValueValid(doubleValue))
                {
                    value = doubleValue.ToString();
                    FlowCalibrationValueInputs[index].Value = value;
                    FlowCalibrationChanged(index, doubleValue);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Typed text must be a positive number and lie within the inclusive limits before the
        /// change is reported. Any other text marks the input invalid and raises no event.
        /// </summary>
        private void ValidateFlowCalibrationValueInput(int index)
        {
            bool valid = false;

            if (NumericInputValidator.IsPositivNumeric(FlowCalibrationValueInputs[index].Value))
                if (IsFlowCalibrationValueValid(double.Parse(FlowCalibrationValueInputs[index].Value)))
                {
                    FlowCalibrationChanged(index, double.Parse(FlowCalibrationValueInputs[index].Value));
                    valid = true;
                }

            FlowCalibrationValueInputs[index].IsInputValid = valid;
        }

        private bool IsFlowCalibrationValueValid(double value)
        {
            if (value <= FlowCalibrationParameter.MaxValue && value >= FlowCalibrationParameter.MinValue)
                return true;
            else
                return false;
        }
    }
}
