/*
 * Holds the brew volume and brew temperature inputs of an advanced recipe, which start at 60 and
 * 92. Each input is checked against the limits of AdvancedRecipeValueManager whenever its value
 * changes. IsValid is true only when both inputs are flagged valid.
 */
using Tone.Recipe.Values.TouchE;
using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI.ViewModels.TouchE.Advanced.Controls;

public class BrewInputViewModel : BaseViewModel
{
    private AdvancedRecipeValueManager mAdvancedValueManager;

    /// <summary>
    /// Read from the child flags; the setters below raise a change for IsValid only when a whole
    /// input object is replaced, not when a flag changes.
    /// </summary>
    public bool IsValid => BrewVolume.IsInputValid && BrewTemperature.IsInputValid;

    private VolumeValueInputViewModel mBrewVolume;
    public VolumeValueInputViewModel BrewVolume
    {
        get { return mBrewVolume; }
        set
        {
            if (Equals(mBrewVolume, value))
            {
                return;
            }

            mBrewVolume = value;
            OnPropertyChanged(nameof(IsValid));
            OnPropertyChanged();
        }
    }

    private TemperatureValueInputViewModel mBrewTemperature;

    public TemperatureValueInputViewModel BrewTemperature
    {
        get { return mBrewTemperature; }
        set
        {
            if (Equals(mBrewTemperature, value))
            {
                return;
            }

            mBrewTemperature = value;
            OnPropertyChanged(nameof(IsValid));
            OnPropertyChanged();
        }
    }

    public BrewInputViewModel(
        AdvancedRecipeValueManager advancedValueManager)
    {
        mAdvancedValueManager = advancedValueManager;

        // Validation runs only on VolumeChanged, so the starting 60 keeps the input's initial
        // IsInputValid until the value first changes.
        BrewVolume = new VolumeValueInputViewModel(60d);
        BrewVolume.VolumeChanged += ValidateBrewVolume;

        BrewTemperature = new TemperatureValueInputViewModel(92d);
        BrewTemperature.TemperatureChanged += ValidateBrewTemperature;
    }

    public double GetBrewVolume()
    {
        return BrewVolume.Volume;
    }

    public double GetBrewTemperature()
    {
        return BrewTemperature.Temperature;
    }

    /// <summary>
    /// Both bounds are inclusive: with MinVolume 20 and MaxVolume 300, a volume of 300 is valid and
    /// 300.5 is not.
    /// </summary>
    private void ValidateBrewVolume()
    {
        if (BrewVolume.Volume <= mAdvancedValueManager.MaxVolume
            && BrewVolume.Volume >= mAdvancedValueManager.MinVolume)
        {
            BrewVolume.IsInputValid = true;
        }
        else
        {
            BrewVolume.IsInputValid = false;
        }
    }

    /// <summary>
    /// Same inclusive range check as for volume, using the temperature limits.
    /// </summary>
    private void ValidateBrewTemperature()
    {
        if (BrewTemperature.Temperature <= mAdvancedValueManager.MaxTemperature
            && BrewTemperature.Temperature >= mAdvancedValueManager.MinTemperature)
        {
            BrewTemperature.IsInputValid = true;
        }
        else
        {
            BrewTemperature.IsInputValid = false;
        }
    }
}
