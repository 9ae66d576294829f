/*
 * Turns a pulse delay into the turbulence phase delay by a fixed factor for each strength and
 * vessel shape. The flat factor is 0.85 and the V factor 0.8 for every strength, so only the shape
 * changes the result. The result scales linearly, so a zero or negative input gives a zero or
 * negative delay.
 */
namespace Tone.Recipe.Creation.Basic.Touch03.Coffee.Service;

public class TurbulencePhaseDelayCalculationService
{
    private static readonly double mildFlatDelayFactor = 0.85;
    private static readonly double mildVDelayFactor = 0.8;

    private static readonly double mediumFlatDelayFactor = 0.85;
    private static readonly double mediumVDelayFactor = 0.8;

    private static readonly double boldFlatDelayFactor = 0.85;
    private static readonly double boldVDelayFactor = 0.8;

    private static readonly double xtraBoldFlatDelayFactor = 0.85;
    private static readonly double xtraBoldVDelayFactor = 0.8;

    /// <summary>
    /// A pulse delay of 10 gives 8.5.
    /// </summary>
    public static double CalculateMildFlatPhaseDelay(double pulseDelay)
    {
        return mildFlatDelayFactor * pulseDelay;
    }

    /// <summary>
    /// A pulse delay of 10 gives 8.
    /// </summary>
    public static double CalculateMildVPhaseDelay(double pulseDelay)
    {
        return mildVDelayFactor * pulseDelay;
    }

    public static double CalculateMediumFlatPhaseDelay(double pulseDelay)
    {
        return mediumFlatDelayFactor * pulseDelay;
    }

    public static double CalculateMediumVPhaseDelay(double pulseDelay)
    {
        return mediumVDelayFactor * pulseDelay;
    }

    public static double CalculateBoldFlatPhaseDelay(double pulseDelay)
    {
        return boldFlatDelayFactor * pulseDelay;
    }

    public static double CalculateBoldVPhaseDelay(double pulseDelay)
    {
        return boldVDelayFactor * pulseDelay;
    }

    public static double CalculateXtraBoldFlatPhaseDelay(double pulseDelay)
    {
        return xtraBoldFlatDelayFactor * pulseDelay;
    }

    public static double CalculateXtraBoldVPhaseDelay(double pulseDelay)
    {
        return xtraBoldVDelayFactor * pulseDelay;
    }
}
