/*
 * Models one pulse row of a freestyle recipe editor: water volume, temperature, flow and delay
 * inputs, plus a derived share of the total volume and a pulse time. Each input change is checked
 * against the limits of the shared value manager. Accepted values are passed on through the
 * VolumeChanged, TemperatureChanged, FlowChanged and DelayChanged callbacks, after which Percent
 * and Time are recomputed. InputChanged fires only after Time was recalculated from valid inputs.
 * The owner supplies the total volume and pushes later totals through UpdateTotalVolume or
 * UpdateInput, and hears the row's +/- buttons through Remove and Add.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Values;
using Tone.UI.MAUI.Models.Freestyle;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI
{
    public class PulseInputViewModel : BaseViewModel
    {
        #region Fields

        private AdvancedRecipeValueManagerBase mValueManager;
        /// <summary>
        /// This is the sum that Percent is taken against; the owner keeps it current through
        /// UpdateTotalVolume and UpdateInput.
        /// </summary>
        private double mTotalVolume;
        private VolumeValueInputViewModel mWater;
        private TemperatureValueInputViewModel mTemperature;
        private RecipeValueInputViewModel mFlow;
        private RecipeValueInputViewModel mDelay;
        private int mPercent;
        private double mTime;
        private double mPosition;
        private ClickButtonViewModel mRemoveButton;
        private ClickButtonViewModel mAddButton;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Delay counts only while it is enabled. IsValid change notifications come only from
        /// replacing a child input object, not from a child's IsInputValid changing.
        /// </summary>
        public bool IsValid => AreInputsValidValid();

        public VolumeValueInputViewModel Water
        {
            get => mWater;
            set
            {
                if (Equals(mWater, value))
                {
                    return;
                }

                mWater = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        public TemperatureValueInputViewModel Temperature
        {
            get => mTemperature;
            set
            {
                if (Equals(mTemperature, value))
                {
                    return;
                }

                mTemperature = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        public RecipeValueInputViewModel Flow
        {
            get => mFlow;
            set
            {
                if (Equals(mFlow, value))
                {
                    return;
                }

                mFlow = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        public RecipeValueInputViewModel Delay
        {
            get => mDelay;
            set
            {
                if (Equals(mDelay, value))
                {
                    return;
                }

                mDelay = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        public int Percent
        {
            get => mPercent;
            set
            {
                if (mPercent == value)
                {
                    return;
                }

                mPercent = value;
                OnPropertyChanged();
            }
        }

        public double Time
        {
            get => mTime;
            set
            {
                if (mTime == value)
                {
                    return;
                }

                mTime = value;
                OnPropertyChanged();
            }
        }

        public double Position
        {
            get => mPosition;
            set
            {
                if (mPosition == value)
                {
                    return;
                }

                mPosition = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel RemoveButton
        {
            get => mRemoveButton;
            set
            {
                if (Equals(mRemoveButton, value))
                {
                    return;
                }

                mRemoveButton = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel AddButton
        {
            get => mAddButton;
            set
            {
                if (Equals(mAddButton, value))
                {
                    return;
                }

                mAddButton = value;
                OnPropertyChanged();
            }
        }
        #endregion //Properties

        #region Events

        public event Action Remove = () => { };
        public event Action Add = () => { };

        /// <summary>
        /// These are public Action fields, not events. Assigning one replaces the empty default and
        /// any earlier handler, and code outside the class can invoke them.
        /// </summary>
        public Action<double> VolumeChanged = (volume) => { };
        public Action<double> TemperatureChanged = (temperature) => { };
        public Action<double> FlowChanged = (flow) => { };
        public Action<double> DelayChanged = (delay) => { };
        public Action InputChanged = () => { };

        #endregion //Events

        /// <summary>
        /// Takes its starting values from the pulse model. mTotalVolume is assigned before the
        /// first UpdateCalculatedValues call, so the initial Percent uses it.
        /// </summary>
        public PulseInputViewModel(AdvancedRecipeValueManagerBase valueManager, FreeestylePulseModel model, double totalVolume)
        {
            mValueManager = valueManager;

            Water = new VolumeValueInputViewModel(model.Volume);
            Water.MaxLength = 4;
            Water.VolumeChanged += ValidateWaterInput;

            Temperature = new TemperatureValueInputViewModel(model.Temperature);
            Temperature.MaxLength = 3;
            Temperature.TemperatureChanged += ValidateTemperatureInput;

            Flow = new RecipeValueInputViewModel();
            Flow.Unit = "g/s";
            Flow.MaxLength = 3;
            // The ".0" format gives one decimal and no leading zero below 1, so 0.5 becomes ".5",
            // which double.Parse reads back.
            Flow.Value = model.Flow.ToString(".0");
            Flow.InputChanged += ValidateFlowInput;

            Delay = new RecipeValueInputViewModel();
            Delay.Unit = "s";
            Delay.MaxLength = 2;
            Delay.Value = model.DelayTime.ToString();
            Delay.InputChanged += ValidateDelayInput;
            
            mTotalVolume = totalVolume;

            RemoveButton = new ClickButtonViewModel("-");
            // The lambdas invoke the events at click time, so handlers added to Remove and Add
            // later are still reached.
            RemoveButton.Clicked += () => { Remove(); };
            AddButton = new ClickButtonViewModel("+");
            AddButton.Clicked += () => { Add(); };

            UpdateCalculatedValues();
        }

        /// <summary>
        /// Only Percent depends on the total, so Time is left as it is.
        /// </summary>
        public void UpdateTotalVolume(double totalVolume)
        {
            mTotalVolume = totalVolume;
            UpdatePercentValue();
        }

        /// <summary>
        /// mTotalVolume is set after the child values, and the final recompute uses it. Any Percent
        /// computed by input handlers during these assignments is therefore replaced.
        /// </summary>
        public void UpdateInput(FreeestylePulseModel model, double totalVolume)
        {
            Water.Volume = model.Volume;
            Temperature.Temperature = model.Temperature;
            Flow.Value = model.Flow.ToString(".0");
            Delay.Value = model.DelayTime.ToString();
            mTotalVolume = totalVolume;

            UpdateCalculatedValues();
        }

        private bool AreInputsValidValid()
        {
            bool isValid;

            if(Delay.IsEnabled)
            {
                isValid = Water.IsInputValid && Temperature.IsInputValid && Flow.IsInputValid && Delay.IsInputValid;
            }
            else
            {
                isValid = Water.IsInputValid && Temperature.IsInputValid && Flow.IsInputValid;
            }

            return isValid;
        }

        private void ValidateWaterInput()
        {
            Water.IsInputValid = IsVolumeValid(Water.Volume);
            UpdateCalculatedValues();
        }

        /// <summary>
        /// Only the upper limit is enforced: any volume up to MaxVolume passes. A passing volume is
        /// also reported through VolumeChanged as a side effect of the check.
        /// </summary>
        private bool IsVolumeValid(double volume)
        {
            var isValid = false;

            if (volume <= mValueManager.MaxVolume)
            {
                isValid = true;
                VolumeChanged(volume);
            }

            return isValid;
        }

        /// <summary>
        /// Checks an inclusive range. Temperature feeds neither Percent nor Time, so nothing is
        /// recomputed here.
        /// </summary>
        private void ValidateTemperatureInput()
        {
            if (Temperature.Temperature <= mValueManager.MaxTemperature && Temperature.Temperature >= mValueManager.MinTemperature)
            {                
                Temperature.IsInputValid = true;
                TemperatureChanged(Temperature.Temperature);
            }
            else
            {
                Temperature.IsInputValid = false;
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so double.Parse runs only on text that
        /// NumericInputValidator accepted. Flows within MinFlow to MaxFlow are reported through
        /// FlowChanged.
        /// </summary>
        private void ValidateFlowInput()
        {
            var isValid = false;

            if (NumericInputValidator.IsPositivNumeric(Flow.Value) && IsFlowValid(double.Parse(Flow.Value)))
            {
                isValid = true;
            }

            Flow.IsInputValid = isValid;
            UpdateCalculatedValues();
        }

        private bool IsFlowValid(double flow)
        {
            var isValid = false;

            if (flow <= mValueManager.MaxFlow && flow >= mValueManager.MinFlow)
            {
                FlowChanged(flow);
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// The parsed delay is truncated toward zero before the range check, so "4.9" is tested and
        /// reported as 4.
        /// </summary>
        private void ValidateDelayInput()
        {
            var isValid = false;

            if (NumericInputValidator.IsPositivNumeric(Delay.Value) && IsDelayTimeValid((int)double.Parse(Delay.Value)))
            {
                isValid = true;
            }

            Delay.IsInputValid = isValid;
            UpdateCalculatedValues();
        }

        private bool IsDelayTimeValid(int delay)
        {
            var isValid = false;

            if (delay <= mValueManager.MaxDelayTime && delay >= mValueManager.MinDelayTime)
            {
                DelayChanged(delay);
                isValid = true;
            }

            return isValid;
        }

        private void UpdateCalculatedValues()
        {
            UpdatePercentValue();
            UpdateTimeValue();
        }

        /// <summary>
        /// Percent keeps its last value while the water input is invalid. Rounding is to even: 250
        /// of 400 gives 62.5 and becomes 62, and 150 of 400 gives 37.5 and becomes 38.
        /// </summary>
        private void UpdatePercentValue()
        {
            if (Water.IsInputValid)
            {
                Percent = (int)Math.Round((Water.Volume / mTotalVolume) * 100.0);
            }
        }

        /// <summary>
        /// Time is water divided by flow, rounded to one decimal, plus whole seconds of delay. For
        /// example, 100 at a flow of 3.0 gives 33.3, and a delay of 5 makes 38.3.
        /// </summary>
        private void UpdateTimeValue()
        {
            bool isValid;

            if (Delay.IsEnabled)
            {
                isValid = Water.IsInputValid && Flow.IsInputValid && Delay.IsInputValid;
            }
            else
            {
                isValid = Water.IsInputValid && Flow.IsInputValid;
            }


            if (isValid)
            {
                var flow = double.Parse(Flow.Value);
                // Delay.Value is read whenever this branch runs, whether or not Delay is enabled.
                var delay = (int)double.Parse(Delay.Value);
                Time = Math.Round(Water.Volume / flow, 1) + delay;
                // Listeners hear of a change only when a new Time was computed.
                InputChanged();
            }
        }
    }
}
