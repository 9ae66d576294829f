/*
 * Holds the inputs for a turbulence step (water, temperature, flow, pulse count and delay) and
 * derives from them Percent of the target volume and Time. Water is checked against mMaxVolume,
 * while Percent is measured against mTargetVolume; the owner keeps both current through
 * UpdateMaxVolume and UpdateTargetVolume. Each input's change event is routed to a Validate method
 * that sets that input's flag, and every one but temperature then reruns UpdateCalculatedValues.
 * The delay input is always part of validity and of Time, whatever the pulse count.
 */
using Tone.Recipe.Values;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

public class TurbulenceInputViewModel : BaseViewModel
{
    #region attributes
    #region private
    #region logical
    private AdvancedRecipeValueManagerBase mValueManager;
    /// <summary>
    /// Exclusive upper bound for the water volume.
    /// </summary>
    private double mMaxVolume;
    /// <summary>
    /// Divisor for Percent only; it plays no part in validation.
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
    /// Requires all five flags, including the delay even with a single pulse. A notification for it
    /// is raised only when an input is replaced.
    /// </summary>
    public bool IsValid
    {
        get { return (Water.IsInputValid && Temperature.IsInputValid && Flow.IsInputValid && Pulse.IsInputValid && DelayTime.IsInputValid); }
    }
    public VolumeValueInputViewModel Water
    {
        get => volumeInput;
        set
        {
            if (!Equals(volumeInput, value))
            {
                volumeInput = value;

                OnPropertyChanged(nameof(IsValid));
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
    /// <summary>
    /// No-op defaults so Invoke needs no null check. VolumeChanged receives each accepted water
    /// volume, and InputChanged is invoked after each Time recalculation.
    /// </summary>
    public Action<double> VolumeChanged = new((double volume) => { });
    public Action InputChanged = new(() => { });
    #endregion
    #endregion

    public TurbulenceInputViewModel(AdvancedRecipeValueManagerBase advancedValueManager, double turbulenceVolume, double maxVolume, double targetVolume, double flow, double delayTime)
    {
        #region init val model
        mValueManager = advancedValueManager;
        mMaxVolume = maxVolume;
        mTargetVolume = targetVolume;
        #endregion
        #region init vm
        #region volume
        // Handlers are attached only after each starting value is set, so those values are not
        // validated in the constructor.
        Water = new(turbulenceVolume);
        Water.MaxLength = 4;
        Water.VolumeChanged += ValidateWaterInput;
        #endregion
        #region temperature
        Temperature = new(93);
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
        // Starts at three pulses, while the starting delay comes from the caller.
        Pulse.Value = "3";
        Pulse.InputChanged += ValidatePulseInput;
        #endregion
        #region delay timer
        DelayTime = new();
        DelayTime.Unit = "s";
        DelayTime.MaxLength = 2;
        DelayTime.Value = delayTime.ToString();
        DelayTime.InputChanged += ValidateDelayInput;
        #endregion
        UpdateCalculatedValues();
        #endregion
    }
    #region public method
    /// <summary>
    /// Revalidates the water against the new limit, which also refreshes Percent and Time and may
    /// invoke VolumeChanged.
    /// </summary>
    public void UpdateMaxVolume(double maxVolume)
    {
        mMaxVolume = maxVolume;
        ValidateWaterInput();
    }
    /// <summary>
    /// Only Percent depends on the target, so Time and the water flag are left untouched.
    /// </summary>
    public void UpdateTargetVolume(double targetVolume)
    {
        mTargetVolume = targetVolume;
        UpdatePercentValue();
    }
    #endregion
    #region private method
    #region logical
    #region validation
    private void ValidateWaterInput()
    {
        Water.IsInputValid = IsVolumeValid(Water.Volume);
        UpdateCalculatedValues();
    }
    /// <summary>
    /// The volume must be strictly below the maximum: with a maximum of 200, 199.9 passes and 200
    /// fails. An accepted volume is also passed to VolumeChanged.
    /// </summary>
    private bool IsVolumeValid(double volume)
    {
        bool isVolumeValid = false;

        if (volume < mMaxVolume)
        {
            isVolumeValid = true;
            VolumeChanged.Invoke(volume);
        }


        return isVolumeValid;
    }
    private void ValidateTemperatureInput()
    {
        // Both bounds are inclusive; temperature feeds no derived value, so nothing is
        // recalculated.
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
    private bool IsPulseValid(int nPulses)
    {
        bool isPulseValid = false;

        if (nPulses <= mValueManager.MaxPulses && nPulses >= mValueManager.MinPulses)
        {
            isPulseValid = true;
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
        // Keeps the last Percent while the water is invalid; for example, 90 of 300 gives 30.
        if (Water.IsInputValid)
        {
            Percent = (int)Math.Round(Water.Volume / mTargetVolume * 100);
        }
      
    }
    private void UpdateTimeValue()
    {
        // All four time inputs must be valid, so double.Parse below only ever sees text the
        // validator accepted.
        if (Water.IsInputValid && Flow.IsInputValid && Pulse.IsInputValid && DelayTime.IsInputValid)
        {
            double flow = double.Parse(Flow.Value);
            int pulses = (int)double.Parse(Pulse.Value);
            int delay = (int)double.Parse(DelayTime.Value);

            // Pour time plus one delay between each pair of pulses. For example, 150 g at 5 g/s
            // with 3 pulses and a 5 s delay gives 30 + 2 × 5 = 40.
            Time = Math.Round(Water.Volume / flow, 1) + (pulses - 1) * delay;
            // Invoked only when a Time was computed.
            InputChanged.Invoke();
        }
    }
    #endregion
    #endregion
    #endregion
}
