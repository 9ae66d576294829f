/*
 * Holds the volume and temperature entry fields of the water menu and checks each one against the
 * limits of the value manager. When a child field reports a change, the matching Validate method
 * sets that field's IsInputValid flag. Only if the value is within limits does it pass the value
 * on through VolumeChanged or TemperatureChanged. IsValid combines both flags, and the owning menu
 * reads it before saving.
 */
using System.Runtime.CompilerServices;
using Tone.Recipe.Values;

namespace Tone.UI.MAUI.Touch04;

public class WaterInputViewModel : BaseViewModel
{
    private AdvancedRecipeValueManagerBase mValueManager;

    /// <summary>
    /// Both actions start as no-op lambdas, so invoking them needs no null check; handlers added
    /// later with += run after the no-op.
    /// </summary>
    public System.Action<double> VolumeChanged = b => { return; };
    public System.Action<double> TemperatureChanged = d => { return; };

    /// <summary>
    /// Recomputed on each read from the IsInputValid flags of both child fields; true only when
    /// both are true.
    /// </summary>
    public bool IsValid => AreInputsValidValid();

    private VolumeValueInputViewModel _Water = default!;
    public VolumeValueInputViewModel Water
    {
        get => _Water;
        set
        {
            if (Equals(_Water, value)) return;
            _Water = value;
            OnPropertyChanged(nameof(IsValid));
            OnPropertyChanged();
        }
    }

    private TemperatureValueInputViewModel _Temperature = default!;
    public TemperatureValueInputViewModel Temperature
    {
        get => _Temperature;
        set
        {
            if (Equals(_Temperature, value)) return;
            _Temperature = value;
            OnPropertyChanged(nameof(IsValid));
            OnPropertyChanged();
        }
    }

    public WaterInputViewModel(double volume, double temperature, AdvancedRecipeValueManagerBase valueManager)
    {
        mValueManager = valueManager;

        Water = new VolumeValueInputViewModel(volume);
        Water.MaxLength = 4;
        Water.VolumeChanged += ValidateWaterInput;

        Temperature = new TemperatureValueInputViewModel(temperature);
        Temperature.MaxLength = 3;
        Temperature.TemperatureChanged += ValidateTemperatureInput;
    }

    public double GetVolume()
    {
        return Water.Volume;
    }

    /// <summary>
    /// Raises VolumeChanged directly with the value just set, so listeners such as the brew and
    /// pulse views follow a volume loaded from a recipe.
    /// </summary>
    public void SetVolume(double volume)
    {
        Water.Volume = volume;
        VolumeChanged(volume);
    }

    public double GetTemperature()
    {
        return Temperature.Temperature;
    }

    public void SetTemperature(double temperature)
    {
        Temperature.Temperature = temperature;
    }

    private bool AreInputsValidValid()
    {
        return Water.IsInputValid && Temperature.IsInputValid;
    }

    private void ValidateWaterInput()
    {
        Water.IsInputValid = IsVolumeValid(Water.Volume);
    }

    /// <summary>
    /// Returns true for any volume at or below MaxVolume and, in that case, also raises
    /// VolumeChanged; only the upper bound is compared, and a value above it is rejected and not
    /// forwarded.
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

    private void ValidateTemperatureInput()
    {
        // The range is inclusive at both ends, so a temperature equal to MinTemperature or
        // MaxTemperature counts as valid and is forwarded.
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
}
