/*
 * Computes the bloom delay for each basic strength and vessel shape from the bloom volume. Every
 * method uses the curve volume / (a × volume + b), which rises with volume toward 1/a, about 90.9.
 * It then scales the curve by its own factor and lifts the result to at least 23 times that same
 * factor. Each result is therefore max(curve, 23) × factor. The factors rise from mild to extra
 * bold, and for each strength the V factor is above the flat one.
 */
namespace Tone.Recipe.Creation.Basic.Touch03.Coffee.Service;

public class BloomDelayTimeCalculationService
{
    /// <summary>
    /// These curve constants are shared by all eight methods.
    /// </summary>
    private static readonly double a = 0.011;
    private static readonly double b = 2.89;

    private static readonly double mildFlatDelayFactor = 0.75;
    private static readonly double mildVDelayFactor = 1;

    private static readonly double mediumFlatDelayFactor = 0.85;
    private static readonly double mediumVDelayFactor = 1.10;

    private static readonly double boldFlatDelayFactor = 0.95;
    private static readonly double boldVDelayFactor = 1.20;

    private static readonly double xtraBoldFlatDelayFactor = 1.05;
    private static readonly double xtraBoldVDelayFactor = 1.30;

    /// <summary>
    /// The curve reaches 23 near a volume of 89, so every smaller volume gets the floor.
    /// </summary>
    private static readonly double minBloomDelay = 23;

    /// <summary>
    /// Volume 50: 50 / (0.55 + 2.89) ≈ 14.53, times 0.75 ≈ 10.9. That is below the floor of 23 ×
    /// 0.75 = 17.25, so 17.25 is returned. Volume 300: 300 / 6.19 ≈ 48.47, times 0.75 ≈ 36.35,
    /// which is above the floor.
    /// </summary>
    public static double CalculateMildFlatBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * mildFlatDelayFactor;

        if (delay < minBloomDelay * mildFlatDelayFactor)
        {
            delay = minBloomDelay * mildFlatDelayFactor;
        }

        return delay;
    }

    /// <summary>
    /// The factor here is 1, so the result is max(curve, 23) unscaled.
    /// </summary>
    public static double CalculateMildVBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * mildVDelayFactor;

        if (delay < minBloomDelay * mildVDelayFactor)
        {
            delay = minBloomDelay * mildVDelayFactor;
        }

        return delay;
    }

    public static double CalculateMediumFlatBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * mediumFlatDelayFactor;

        if (delay < minBloomDelay * mediumFlatDelayFactor)
        {
            delay = minBloomDelay * mediumFlatDelayFactor;
        }

        return delay;
    }

    public static double CalculateMediumVBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * mediumVDelayFactor;

        if (delay < minBloomDelay * mediumVDelayFactor)
        {
            delay = minBloomDelay * mediumVDelayFactor;
        }

        return delay;
    }

    public static double CalculateBoldFlatBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * boldFlatDelayFactor;

        if (delay < minBloomDelay * boldFlatDelayFactor)
        {
            delay = minBloomDelay * boldFlatDelayFactor;
        }

        return delay;
    }

    public static double CalculateBoldVBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * boldVDelayFactor;

        if (delay < minBloomDelay * boldVDelayFactor)
        {
            delay = minBloomDelay * boldVDelayFactor;
        }

        return delay;
    }

    public static double CalculateXtraBoldFlatBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * xtraBoldFlatDelayFactor;

        if (delay < minBloomDelay * xtraBoldFlatDelayFactor)
        {
            delay = minBloomDelay * xtraBoldFlatDelayFactor;
        }

        return delay;
    }

    /// <summary>
    /// The largest factor: volume 50 gives the floor 23 × 1.3 = 29.9.
    /// </summary>
    public static double CalculateXtraBoldVBloomDelay(double bloomVolume)
    {
        var delay = bloomVolume / (a * bloomVolume + b) * xtraBoldVDelayFactor;

        if (delay < minBloomDelay * xtraBoldVDelayFactor)
        {
            delay = minBloomDelay * xtraBoldVDelayFactor;
        }

        return delay;
    }
}
