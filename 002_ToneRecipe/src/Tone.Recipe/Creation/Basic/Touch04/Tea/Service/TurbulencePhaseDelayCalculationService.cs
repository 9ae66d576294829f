/*
 * Derives the tea turbulence phase delay as 0.8 of the pulse delay, rounded to two decimals. All
 * three strength factors are 0.8, so the three methods return equal results; 12.345 s gives 9.88
 * s.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Tea.Service;

public class TurbulencePhaseDelayCalculationService
{
    private static readonly double mildDelayFactor = 0.8;
    private static readonly double mediumDelayFactor = 0.8;
    private static readonly double boldDelayFactor = 0.8;
    
    public static double CalculateMildPhaseDelay(double pulseDelay)
    {
        return Math.Round(mildDelayFactor * pulseDelay, 2);
    }
    
    public static double CalculateMediumPhaseDelay(double pulseDelay)
    {
        return Math.Round(mediumDelayFactor * pulseDelay, 2);
    }
    
    public static double CalculateBoldPhaseDelay(double pulseDelay)
    {
        return Math.Round(boldDelayFactor * pulseDelay, 2);
    }
}
