/*
 * Keeps the volume and the brew time shown for a water brew in step. Time is the volume divided by
 * the value manager's MaxFlow, rounded to one decimal place. It is recomputed each time
 * UpdateVolume runs.
 */
using System;
using Tone.Recipe.Values;

namespace Tone.UI.MAUI.Touch04;

public class WaterBrewViewModel : BaseViewModel
{
    #region Fields

    private AdvancedRecipeValueManagerBase mValueManager;
    private VolumeValueInputViewModel _volume;
    private double _time;
    
    #endregion

    #region Properties
    
    public VolumeValueInputViewModel Volume
    {
        get => _volume;
        set
        {
            if (Equals(_volume, value))
                return;

            _volume = value;
            OnPropertyChanged();
        }
    }

    public double Time
    {
        get => _time;
        set
        {
            if (_time == value)
                return;

            _time = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Initialization

    public WaterBrewViewModel(double volume, AdvancedRecipeValueManagerBase valueManager)
    {
        Volume = new VolumeValueInputViewModel(volume);
        mValueManager = valueManager;

        // mValueManager is assigned above because UpdateVolume divides by its MaxFlow; calling it
        // earlier would dereference null.
        UpdateVolume(volume);
    }

    #endregion

    #region Public API

    public void UpdateVolume(double volume)
    {
        Volume.Volume = volume;
        // Example: volume 250 and MaxFlow 12 give 20.83, which rounds to 20.8. A MaxFlow of zero
        // gives positive infinity, or NaN when the volume is also zero, since this is double
        // division.
        Time = Math.Round(volume / mValueManager.MaxFlow, 1);
    }

    #endregion
}
