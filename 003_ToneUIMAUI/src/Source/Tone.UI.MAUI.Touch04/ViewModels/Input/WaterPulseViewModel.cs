/*
 * Turns a water volume into the pixel width of a pulse bar, scaled so that MaxVolume of the value
 * manager fills the full 1500 px.
 */
using System.Runtime.CompilerServices;
using Tone.Recipe.Values;

namespace Tone.UI.MAUI.Touch04;

public class WaterPulseViewModel : BaseViewModel
{
    private AdvancedRecipeValueManagerBase mAdvancedRecipeValueManager;

    /// <summary>
    /// totalWidth for max volume in px
    /// </summary>
    private readonly double totalWidth = 1500;
    
    private double _PulseWidth;
    public double PulseWidth
    {
        get => _PulseWidth;
        set
        {
            if (_PulseWidth == value) return;
            _PulseWidth = value;
            OnPropertyChanged();
        }
    }

    public WaterPulseViewModel(double volume, AdvancedRecipeValueManagerBase valueManager)
    {
        mAdvancedRecipeValueManager = valueManager;
        UpdateVolume(volume);
    }

    public void UpdateVolume(double volume)
    {
        // Volumes above MaxVolume are clamped to the full width, and smaller ones scale in
        // proportion: with a MaxVolume of 1000, a volume of 250 gives 250 * 1500 / 1000 = 375 px.
        if (volume <= mAdvancedRecipeValueManager.MaxVolume)
        {
            PulseWidth = volume * totalWidth / mAdvancedRecipeValueManager.MaxVolume;
        }
        else
        {
            PulseWidth = totalWidth;
        }
    }
}
