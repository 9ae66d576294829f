/*
 * Holds the inputs for the development step (water, temperature, flow, pulse count and the delay
 * between pulses) and derives Percent and Time from them. Water is neither validated nor watched
 * here; the owner pushes it in through UpdateVolume together with the target volume. Temperature,
 * flow, pulse and delay inputs each route their change event to a Validate method that sets the
 * input's flag, and every one but temperature then reruns UpdateCalculatedValues. The delay input
 * counts toward validity and Time only while it is enabled, and the pulse check enables it for
 * more than one pulse.
 */
using Tone.Recipe.Values;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

public class DevelopementInputViewModel : BaseViewModel
{
    #region attributes
    #region private
    #region logical
    private AdvancedRecipeValueManagerBase mValueManager;
    /// <summary>
    /// Divisor for Percent; set in the constructor and in UpdateVolume.
    /// </summary>
    private double mTargetVolume;
    #endregion
    #region ui
    private bool isEnabled = true;
    private VolumeValueInputViewModel volumeInput;
    private TemperatureValueInputViewModel temperatureInput;
    private RecipeValueInputViewModel flowInput;
    private RecipeValueInputViewModel pulseInput;
    private RecipeValueInputViewModel delayTimeInput;
    private int percent;
    private double time;
    #endregion

    #endregion
    #region public
    #region getter for the ui
    public bool IsEnabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled != value)
            {
                isEnabled = value;

                OnPropertyChanged(nameof(IsEnabled));
            }
        }
    }
    /// <summary>
    /// Virtual. The base rule, in AreInputsValid, ignores Water and includes DelayTime only while
    /// it is enabled.
    /// </summary>
    public virtual bool IsValid
    {
        get { return AreInputsValid(); }
    }
    /// <summary>
    /// Replacing Water raises no IsValid notification, since AreInputsValid does not read it.
    /// </summary>
    public VolumeValueInputViewModel Water
    {
        get => volumeInput;
        set
        {
            if (!Equals(volumeInput, value))
            {
                volumeInput = value;

                OnPropertyChanged(nameof(Water));
            }
        }
    }
    public TemperatureValueInputViewModel Temperature
    {
        get => temperatureInput;
        set
        {
            if (!Equals(temperatureInput, value))
            {
                temperatureInput = value;

                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Temperature));
            }
        }
    }
    public RecipeValueInputViewModel Flow
    {
        get => flowInput;
        set
        {
            if (!Equals(flowInput, value))
            {
                flowInput = value;

                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Flow));
            }
        }
    }
    public RecipeValueInputViewModel Pulse
    {
        get => pulseInput;
        set
        {
            if (!Equals(pulseInput, value))
            {
                pulseInput = value;

                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Pulse));
            }
        }
    }
    public RecipeValueInputViewModel DelayTime
    {
        get => delayTimeInput;
        set
        {
            if (!Equals(delayTimeInput, value))
            {
                delayTimeInput = value;

                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(DelayTime));
            }
        }
    }
    public int Percent
    {
        get => percent;
        set
        {
            if (percent != value)
            {
                percent = value;

                OnPropertyChanged(nameof(Percent));
            }
        }
    }
    public double Time
    {
        get => time;
        set
        {
            if (time != value)
            {
                time = value;

                OnPropertyChanged(nameof(Time));
            }
        }
    }
    #endregion
    #endregion
    #region action
    public Action InputChanged = new(() => { });
    #endregion
    #endregion

    public DevelopementInputViewModel(AdvancedRecipeValueManagerBase advancedValueManager, double remainingVolume, double targetVolume, double flow)
    {
        #region init val model
        mValueManager = advancedValueManager;
        mTargetVolume = targetVolume;
        #endregion
        #region init vm
        #region volume
        // No handler is attached to Water's change event, so edits to it trigger no validation or
        // recalculation in this class.
        Water = new(remainingVolume);
        Water.MaxLength = 4;
        #endregion
        #region temperature
        Temperature = new(88);
        Temperature.MaxLength = 3;
        Temperature.TemperatureChanged += ValidateTemperatureInput;
        #endregion
        #region flow
        Flow = new();
        Flow.Unit = "g/s";
        Flow.MaxLength = 3;
        Flow.Value = flow.ToString(".0");
        Flow.InputChanged += ValidateFlowInput;
        #endregion
        #region pulse
        Pulse = new();
        Pulse.Unit = "";
        Pulse.MaxLength = 2;
        // Starts at one pulse, so the delay input below starts disabled; it is enabled once a
        // count above one passes validation.
        Pulse.Value = "1";
        Pulse.InputChanged += ValidatePulseInput;
        #endregion
        #region delay timer
        DelayTime = new();
        DelayTime.Unit = "s";
        DelayTime.MaxLength = 2;
        DelayTime.Value = "8";
        DelayTime.IsEnabled = false;
        DelayTime.InputChanged += ValidateDelayInput;
        #endregion
        UpdateCalculatedValues();
        #endregion
    }
    #region public method
    /// <summary>
    /// Rounds the given volume to one decimal (for example, 123.456 becomes 123.5) and then
    /// recomputes Percent and Time against the new target.
    /// </summary>
    public void UpdateVolume(double targetVolume,double developementVolume)
    {
        mTargetVolume = targetVolume;
        Water.Volume = Math.Round(developementVolume,1);
        UpdateCalculatedValues();
    }
    #endregion
    #region private method
    #region logical
    /// <summary>
    /// Water is never part of this check. DelayTime counts only while enabled, so with a single
    /// pulse an invalid delay does not block validity.
    /// </summary>
    private bool AreInputsValid()
    {
        if (DelayTime.IsEnabled)
            return (Temperature.IsInputValid && Flow.IsInputValid && Pulse.IsInputValid && DelayTime.IsInputValid);
        else
            return (Temperature.IsInputValid && Flow.IsInputValid && Pulse.IsInputValid);
    }
    #region validation
    private void ValidateTemperatureInput()
    {
        if (Temperature.Temperature <= mValueManager.MaxTemperature & Temperature.Temperature >= mValueManager.MinTemperature)
            Temperature.IsInputValid = true;
        else
            Temperature.IsInputValid = false;
    }
    private void ValidateFlowInput()
    {
        bool isFlowValid = false;

        if (Services.NumericInputValidator.IsPositivNumeric(Flow.Value) && IsFlowValid(double.Parse(Flow.Value)))
        {
            isFlowValid = true;
        }

        Flow.IsInputValid = isFlowValid;
        UpdateCalculatedValues();
    }
    private bool IsFlowValid(double flow)
    {
        bool isFlowValid = false;

        if (flow <= mValueManager.MaxFlow && flow >= mValueManager.MinFlow)
        {
            isFlowValid = true;
        }

        return isFlowValid;
    }
    private void ValidatePulseInput()
    {
        bool isPulseValid = false;

        // The (int) cast truncates toward zero before the range check.
        if (Services.NumericInputValidator.IsPositivNumeric(Pulse.Value) && IsPulseValid((int)double.Parse(Pulse.Value)))
        {
            isPulseValid = true;
            
        }

        Pulse.IsInputValid = isPulseValid;
        UpdateCalculatedValues();
    }
    /// <summary>
    /// Besides the range check, it switches the delay input: an in-range count above one enables
    /// it, and an in-range count of one or less disables it. An out-of-range count leaves the
    /// enable state as it was. ValidatePulseInput calls this before UpdateCalculatedValues, so Time
    /// already sees the new state.
    /// </summary>
    private bool IsPulseValid(int nPulses)
    {
        bool isPulseValid = false;

        if (nPulses <= mValueManager.MaxPulses && nPulses >= mValueManager.MinPulses)
        {
            isPulseValid = true;
            if (nPulses > 1)
            {
                DelayTime.IsEnabled = true;
            }
            else
            {
                DelayTime.IsEnabled = false;
            }
        }

        return isPulseValid;
    }
    private void ValidateDelayInput()
    {
        bool isDelayValid = false;

        if (Services.NumericInputValidator.IsPositivNumeric(DelayTime.Value) && IsDelayTimeValid((int)double.Parse(DelayTime.Value)))
        {
            isDelayValid = true;
        }

        DelayTime.IsInputValid = isDelayValid;
        UpdateCalculatedValues();
    }
    private bool IsDelayTimeValid(int delay)
    {
        bool isDelayTimeValid = false;

        if (delay <= mValueManager.MaxDelayTime && delay >= mValueManager.MinDelayTime)
        {
            isDelayTimeValid = true;
        }

        return isDelayTimeValid;
    }
    #endregion
    #region calculation
    private void UpdateCalculatedValues()
    {
        UpdatePercentValue();
        UpdateTimeValue();
    }
    private void UpdatePercentValue()
    {
        // Computed without a validity check, since Water is not validated in this class; for
        // example, 180 of 300 gives 60.
        Percent = (int)Math.Round(Water.Volume / mTargetVolume * 100);
    }
    private void UpdateTimeValue()
    {
       // Gated only on the flow, pulse and (when enabled) delay flags; water and temperature are
       // not consulted.
       if(AreTimeRelatedInputsValid())
        {
            double flow = double.Parse(Flow.Value);
            int pulses = (int)double.Parse(Pulse.Value);
            // A disabled delay counts as zero, and its text is not parsed in that case.
            int delay = DelayTime.IsEnabled ? (int)double.Parse(DelayTime.Value) : 0;

            // Pour time plus one delay between each pair of pulses. For example, 200 g at 4 g/s
            // with 3 pulses and an 8 s delay gives 50 + 2 × 8 = 66. The int product is added after
            // rounding, so Time keeps at most one decimal.
            Time = Math.Round(Water.Volume / flow, 1) + (pulses-1) * delay;
            // Invoked only when a Time was computed.
            InputChanged.Invoke();
        }
    }
    private bool AreTimeRelatedInputsValid()
    {
        bool areValid = false;

        if(DelayTime.IsEnabled)
        {
            if (Flow.IsInputValid && Pulse.IsInputValid && DelayTime.IsInputValid)
                areValid = true;
        }
        else
        {
            if (Flow.IsInputValid && Pulse.IsInputValid)
                areValid = true;
        }

        return areValid;
    }
    #endregion
    #endregion
    #endregion
}
