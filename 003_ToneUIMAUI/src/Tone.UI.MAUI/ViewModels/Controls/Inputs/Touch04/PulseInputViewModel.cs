/*
 * Edits one freestyle pulse: water volume, temperature, flow and delay, plus a brewing on/off
 * toggle and add/remove buttons. Each input's change handler checks the entry against the value
 * manager's limits and sets that input's validity flag. Accepted values are reported outward
 * through the VolumeChanged, TemperatureChanged, FlowChanged and DelayChanged callbacks. Apart
 * from temperature, each handler then recomputes the water's share of the total volume and the
 * pulse time, and InputChanged fires after each successful time recomputation. Owners keep the
 * total volume current through UpdateTotalVolume and reload every field from a model through
 * UpdateInput.
 */
using System;
using Tone.Recipe.Values;
using Tone.UI.MAUI.Models.Freestyle;
using Tone.UI.MAUI.Models.Freestyle.Touch04;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.Touch04
{
    public class PulseInputViewModel : BaseViewModel
    {
        /// <summary>
        /// Events and callbacks default to empty handlers so they can be invoked without null
        /// checks; the callbacks are plain Action fields, so an owner assigns them rather than
        /// adding handlers.
        /// </summary>
        public event Action Remove = () => { };
        public event Action Add = () => { };
        public Action<bool> BrewingChanged = (isBrewing) => { };
        public Action<double> VolumeChanged = (volume) => { };
        public Action<double> TemperatureChanged = (temperature) => { };
        public Action<double> FlowChanged = (flow) => { };
        public Action<double> DelayChanged = (delay) => { };
        public Action InputChanged = () => { };

        /// <summary>
        /// Computed on each read from the current validity flags.
        /// </summary>
        public bool IsValid => AreInputsValidValid();

        public TwoWayToggleButtonViewModel BrewOnOffButton
        {
            get => mBrewOnOffButton;
            set
            {
                if (Equals(mBrewOnOffButton, value)) return;
                mBrewOnOffButton = value;
                OnPropertyChanged();
            }
        }

        private TwoWayToggleButtonViewModel mBrewOnOffButton;
        public VolumeValueInputViewModel Water
        {
            get => mWater;
            set
            {
                if (Equals(mWater, value)) return;
                mWater = value;
                // IsValid is announced whenever an input object is replaced, because it reads that
                // object's flag.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        private VolumeValueInputViewModel mWater;

        public TemperatureValueInputViewModel Temperature
        {
            get => mTemperature;
            set
            {
                if (Equals(mTemperature, value)) return;
                mTemperature = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        private TemperatureValueInputViewModel mTemperature;
        public RecipeValueInputViewModel Flow
        {
            get => mFlow;
            set
            {
                if (Equals(mFlow, value)) return;
                mFlow = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        private RecipeValueInputViewModel mFlow;

        public RecipeValueInputViewModel Delay
        {
            get => mDelay;
            set
            {
                if (Equals(mDelay, value)) return;
                mDelay = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        private RecipeValueInputViewModel mDelay;
        /// <summary>
        /// Water volume as a whole-number percentage of the total volume.
        /// </summary>
        public int Percent
        {
            get => mPercent;
            set
            {
                if (mPercent == value) return;
                mPercent = value;
                OnPropertyChanged();
            }
        }
        private int mPercent;

        /// <summary>
        /// Pulse duration, computed as water divided by flow plus the delay.
        /// </summary>
        public double Time
        {
            get => mTime;
            set
            {
                if (mTime == value) return;
                mTime = value;
                OnPropertyChanged();
            }
        }
        private double mTime;

        public double Position
        {
            get => mPosition;
            set
            {
                if (mPosition == value) return;
                mPosition = value;
                OnPropertyChanged();
            }
        }
        private double mPosition;

        public ClickButtonViewModel RemoveButton
        {
            get => mRemoveButton;
            set { 
                if (Equals(mRemoveButton, value)) return;
                mRemoveButton = value; 
                OnPropertyChanged();
            }
        }

        private ClickButtonViewModel mRemoveButton;

        public ClickButtonViewModel AddButton
        {
            get => mAddButton;
            set { 
                if (Equals(mAddButton, value)) return;
                mAddButton = value; 
                OnPropertyChanged();
            }
        }

        private ClickButtonViewModel mAddButton;
        private AdvancedRecipeValueManagerBase mValueManager;
        /// <summary>
        /// Total brew volume, used as the denominator for Percent.
        /// </summary>
        private double mTotalVolume;

        public PulseInputViewModel(AdvancedRecipeValueManagerBase valueManager, FreeestylePulseModel model, double totalVolume)
        {
            mValueManager = valueManager;
            BrewOnOffButton = new TwoWayToggleButtonViewModel();
            // The left side of the toggle reports brewing on and the right side reports brewing
            // off.
            BrewOnOffButton.LeftClicked += () =>
            {
                BrewingChanged(true);
            };
            BrewOnOffButton.RightClicked += () =>
            {
                BrewingChanged(false);
            };
            Water = new VolumeValueInputViewModel(model.Volume);
            Water.MaxLength = 4;
            Water.VolumeChanged += ValidateWaterInput;
            Temperature = new TemperatureValueInputViewModel(model.Temperature);
            Temperature.MaxLength = 3;
            Temperature.TemperatureChanged += ValidateTemperatureInput;
            Flow = new RecipeValueInputViewModel();
            Flow.Unit = "g/s";
            Flow.MaxLength = 3;
            // The ".0" format always shows one decimal, so a flow of 5 becomes "5.0", which fits
            // the three-character limit.
            Flow.Value = model.Flow.ToString(".0");
            Flow.InputChanged += ValidateFlowInput;
            Delay = new RecipeValueInputViewModel();
            Delay.Unit = "s";
            Delay.MaxLength = 2;
            Delay.Value = model.DelayTime.ToString();
            Delay.InputChanged += ValidateDelayInput;
            mTotalVolume = totalVolume;
            RemoveButton = new ClickButtonViewModel("-");
            RemoveButton.Clicked += () =>
            {
                Remove();
            };
            AddButton = new ClickButtonViewModel("+");
            AddButton.Clicked += () =>
            {
                Add();
            };
            // Derived values are computed once here from the initial inputs.
            UpdateCalculatedValues();
        }

        /// <summary>
        /// Only Percent depends on the total volume, so Time is not recomputed.
        /// </summary>
        public void UpdateTotalVolume(double totalVolume)
        {
            mTotalVolume = totalVolume;
            UpdatePercentValue();
        }

        /// <summary>
        /// Syncs the toggle and every field from the model, then recomputes the derived values
        /// once.
        /// </summary>
        public void UpdateInput(Touch04FreeestylePulseModel model, double totalVolume)
        {
            if (model.IsBrewing)
            {
                BrewOnOffButton.SelectLeft();
            }
            else
            {
                BrewOnOffButton.SelectRight();
            }

            Water.Volume = model.Volume;
            Temperature.Temperature = model.Temperature;
            Flow.Value = model.Flow.ToString(".0");
            Delay.Value = model.DelayTime.ToString();
            mTotalVolume = totalVolume;
            UpdateCalculatedValues();
        }

        /// <summary>
        /// With the delay enabled, all four inputs must be valid; otherwise the delay's flag is
        /// ignored.
        /// </summary>
        private bool AreInputsValidValid()
        {
            bool isValid;
            if (Delay.IsEnabled)
            {
                isValid = Water.IsInputValid && Temperature.IsInputValid
                    && Flow.IsInputValid && Delay.IsInputValid;
            }
            else
            {
                isValid = Water.IsInputValid && Temperature.IsInputValid
                    && Flow.IsInputValid;
            }
            return isValid;
        }

        /// <summary>
        /// Sets the water flag, then recomputes Percent and Time, which both read the volume.
        /// </summary>
        private void ValidateWaterInput()
        {
            Water.IsInputValid = IsVolumeValid(Water.Volume);
            UpdateCalculatedValues();
        }

        /// <summary>
        /// Accepts any volume not above MaxVolume and reports it through VolumeChanged; rejected
        /// volumes are not reported.
        /// </summary>
        private bool IsVolumeValid(double volume)
        {
            bool isValid = false;
            if (volume <= mValueManager.MaxVolume)
            {
                isValid = true;
                VolumeChanged(volume);
            }
            return isValid;
        }

        /// <summary>
        /// Uses an inclusive temperature range and reports only accepted values; nothing is
        /// recomputed because neither Percent nor Time uses temperature.
        /// </summary>
        private void ValidateTemperatureInput()
        {
            if ((Temperature.Temperature <= mValueManager.MaxTemperature) &&
                (Temperature.Temperature >= mValueManager.MinTemperature))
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
        /// The text must be positive numeric and inside the inclusive flow range; Percent and Time
        /// are recomputed either way.
        /// </summary>
        private void ValidateFlowInput()
        {
            bool isValid = false;
            if (NumericInputValidator.IsPositivNumeric(Flow.Value))
            {
                if (IsFlowValid(Double.Parse(Flow.Value)))
                {
                    isValid = true;
                }
            }
            Flow.IsInputValid = isValid;
            UpdateCalculatedValues();
        }

        /// <summary>
        /// FlowChanged is raised only for accepted flows.
        /// </summary>
        private bool IsFlowValid(double flow)
        {
            bool isValid = false;
            if ((flow <= mValueManager.MaxFlow) &&
                (flow >= mValueManager.MinFlow))
            {
                FlowChanged(flow);
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// The text is parsed and truncated to a whole number before the range check, so "12.7" is
        /// checked as 12.
        /// </summary>
        private void ValidateDelayInput()
        {
            bool isValid = false;
            if (NumericInputValidator.IsPositivNumeric(Delay.Value))
            {
                if (IsDelayTimeValid((int)Double.Parse(Delay.Value)))
                {
                    isValid = true;
                }
            }
            Delay.IsInputValid = isValid;
            UpdateCalculatedValues();
        }

        /// <summary>
        /// Uses an inclusive range, and DelayChanged receives the truncated whole value.
        /// </summary>
        private bool IsDelayTimeValid(int delay)
        {
            bool isValid = false;
            if ((delay <= mValueManager.MaxDelayTime) &&
                (delay >= mValueManager.MinDelayTime))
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
        /// An invalid water entry leaves the previous Percent in place; for example, water 250 with
        /// a total of 1000 gives 25.
        /// </summary>
        private void UpdatePercentValue()
        {
            if (Water.IsInputValid)
            {
                Percent = (int)Math.Round((Water.Volume / mTotalVolume) * 100);
            }
        }

        /// <summary>
        /// Time needs valid water and flow, plus a valid delay when the delay input is enabled;
        /// otherwise the previous Time stays and InputChanged is not raised.
        /// </summary>
        private void UpdateTimeValue()
        {
            bool valid;
            if (Delay.IsEnabled)
            {
                valid = Water.IsInputValid && Flow.IsInputValid && Delay.IsInputValid;
            }
            else
            {
                valid = Water.IsInputValid && Flow.IsInputValid;
            }

            if (valid)
            {
                double currentFlow = Double.Parse(Flow.Value);
                int currentDelay = (int)Double.Parse(Delay.Value);
                // Only the water/flow quotient is rounded before the whole-second delay is added;
                // for example, 250 / 3.0 = 83.33, rounded to 83.3, plus a delay of 10 gives 93.3.
                Time = Math.Round((Water.Volume / currentFlow), 1) + currentDelay;
                InputChanged();
            }
        }
    }
}
