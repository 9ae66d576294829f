/*
 * Holds the inputs for a blooming step (water volume, temperature and flow) and derives from them
 * the share of the target volume and a time. Each input's change event is routed to a matching
 * Validate method. That method sets the input's IsInputValid flag and, for water and flow,
 * recomputes Percent and Time through UpdateCalculatedValues. The water check depends on
 * mTargetVolume, so UpdateTargetVolume must be called whenever the target changes. Owners receive
 * accepted volumes on VolumeChanged and each new Time on InputChanged.
 */
using Tone.Recipe.Values;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;


namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

public class BloomingInputViewModel : BaseViewModel
{
    #region attributes
    #region private
    #region logical
    /// <summary>
    /// Set once in the constructor; its min and max properties bound temperature and flow.
    /// </summary>
    private AdvancedRecipeValueManagerBase mValueManager;
    /// <summary>
    /// Upper bound for the blooming water and divisor for Percent; changed after construction only
    /// through UpdateTargetVolume.
    /// </summary>
    private double mTargetVolume;
    #endregion
    #region ui
    private VolumeValueInputViewModel volumeInput;
    private TemperatureValueInputViewModel temperatureInput;
    private RecipeValueInputViewModel flowInput;
    private int percent;
    private double time;
    #endregion

    #endregion
    #region public
    #region getter for the ui
    /// <summary>
    /// Recomputed from the three input flags on every read. A change notification for it is raised
    /// only when one of the inputs is replaced, not when one of their flags changes.
    /// </summary>
    public bool IsValid
    {
        get { return (Water.IsInputValid && Temperature.IsInputValid && Flow.IsInputValid); }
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
    /// Start as no-op delegates so Invoke needs no null check. VolumeChanged receives each volume
    /// that passes IsVolumeValid, and InputChanged is invoked after each Time recalculation.
    /// </summary>
    public Action<double> VolumeChanged = new((double volume) => { });
    public Action InputChanged = new(() => { });
    #endregion
    #endregion

    public BloomingInputViewModel(AdvancedRecipeValueManagerBase advancedValueManager, double bloomingVolume, double targetVolume, double flow)
    {
        #region init val model
        mValueManager = advancedValueManager;
        mTargetVolume = targetVolume;
        #endregion
        #region init vm
        #region volume
        // Handlers are attached only after each starting value is set, so those values are not
        // passed through validation in the constructor.
        Water = new(bloomingVolume);
        Water.MaxLength = 4;
        Water.VolumeChanged += ValidateWaterInput;
        #endregion
        #region temperature
        Temperature = new(95);
        Temperature.MaxLength = 3;
        Temperature.TemperatureChanged += ValidateTemperatureInput;
        #endregion
        #region flow
        Flow = new();
        Flow.Unit = "g/s";
        Flow.MaxLength = 3;
        // The ".0" format keeps one decimal, so 2.5 becomes "2.5". The same text is read back
        // later with double.Parse.
        Flow.Value = flow.ToString(".0");
        Flow.InputChanged += ValidateFlowInput;
        #endregion
        UpdateCalculatedValues();
        #endregion
    }
    #region public method
    /// <summary>
    /// Revalidates the current water against the new target, which also refreshes Percent and Time.
    /// A volume that was valid can become invalid here.
    /// </summary>
    public void UpdateTargetVolume(double targetVolume)
    {
        mTargetVolume = targetVolume;
        ValidateWaterInput();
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
    /// Besides returning the result, it invokes VolumeChanged with the volume when that volume does
    /// not exceed the target. With a target of 300, 300 passes and 300.1 fails without raising
    /// anything.
    /// </summary>
    private bool IsVolumeValid(double volume)
    {
        bool isVolumeValid = false;

        if (volume <= mTargetVolume)
        {
            isVolumeValid = true;
            VolumeChanged.Invoke(volume);
        }

        return isVolumeValid;
    }
    /// <summary>
    /// Only sets the flag, with both bounds inclusive; temperature feeds neither Percent nor Time,
    /// so nothing is recalculated.
    /// </summary>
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

        // The && short-circuits, so double.Parse runs only on text the validator accepted.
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
    #endregion
    #region calculation
    private void UpdateCalculatedValues()
    {
        UpdatePercentValue();
        UpdateTimeValue();
    }
    private void UpdatePercentValue()
    {
        // Leaves Percent unchanged when the water is invalid or the target is zero, so no division
        // by zero occurs. For example, 45 of 300 gives 15. Math.Round uses banker's rounding by
        // default, so 12.5 becomes 12.
        if (Water.IsInputValid && mTargetVolume != 0)
        {
            Percent = (int)Math.Round(Water.Volume / mTargetVolume * 100);
        }
    }
    private void UpdateTimeValue()
    {
        // Time is water divided by flow, rounded to one decimal; for example, 50 / 4.0 gives 12.5.
        // InputChanged is invoked only when a Time was computed.
        if (Water.IsInputValid && Flow.IsInputValid)
        {
            double flow = double.Parse(Flow.Value);

            Time = Math.Round(Water.Volume / flow, 1);
            InputChanged.Invoke();
        }
    }
    #endregion
    #endregion
    #endregion
}
