/*
 * Holds one Touch03 phase's read-only settings. With the defaults a phase yields a zero-length
 * delay point followed by a single pulse and no pauses.
 */
namespace Tone.Recipe.Creation.Advanced.Touch03;

public class AdvancedRecipePhaseInputModel
{
    public double Volume { get; private set; }

    public double Temperature { get; private set; }
    
    public double Flow { get; private set; }

    /// <summary>
    /// The point creator adds one fewer pause than this count, and divides the phase volume evenly
    /// across the pulses.
    /// </summary>
    public int Pulses { get; private set; }
    
    public double DelayTime { get; private set; }

    public double PhaseDelay { get; private set; }

    public AdvancedRecipePhaseInputModel(double volume,
        double temperature,
        double flow,
        int pulses = 1,
        double delayTime = 0,
        double phaseDelay = 0)
    {
        Volume = volume;
        Temperature = temperature;
        Flow = flow;
        Pulses = pulses;
        DelayTime = delayTime;
        PhaseDelay = phaseDelay;
    }
}
