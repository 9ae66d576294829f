/*
 * Derives the coffee turbulence phase delay as a strength-specific fraction of the pulse delay,
 * rounded to two decimals. The fraction rises from 0.7 for mild to 0.85 for extra bold.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

public class TurbulencePhaseDelayCalculationService
{
    private static readonly double mildDelayFactor = 0.7;
    private static readonly double mediumDelayFactor = 0.75;
    private static readonly double boldDelayFactor = 0.8;
    private static readonly double xtraBoldDelayFactor = 0.85;
    
    /// <summary>
    /// The pulse delay arrives unrounded and only this result is rounded: 14.5243 s at mild gives
    /// 10.17 s.
    /// </summary>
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
    
    public static double CalculateXtraBoldPhaseDelay(double pulseDelay)
    {
        return Math.Round(xtraBoldDelayFactor * pulseDelay, 2);
    }
}
