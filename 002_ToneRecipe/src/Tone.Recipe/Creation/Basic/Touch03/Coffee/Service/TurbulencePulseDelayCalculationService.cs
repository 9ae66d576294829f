/*
 * Computes the pause between turbulence pulses from the pulse volume, as volume / ((a × volume +
 * b) × factor). The slope a is the same for every strength, and b drops by 1 at each step from
 * mild to extra bold, so bolder strengths give longer pauses for the same volume. Flat factors are
 * 1. The V factors are below 1 and sit in the divisor, so they lengthen the pause.
 */
namespace Tone.Recipe.Creation.Basic.Touch03.Coffee.Service;

public class TurbulencePulseDelayCalculationService
{
    private static readonly double aMild = 0.0047;
    private static readonly double bMild = 5.703;

    private static readonly double mildFlatDelayFactor = 1;
    private static readonly double mildVDelayFactor = 0.7;

    private static readonly double aMedium = 0.0047;
    private static readonly double bMedium = 4.703;

    private static readonly double mediumFlatDelayFactor = 1;
    private static readonly double mediumVDelayFactor = 0.65;

    private static readonly double aBold = 0.0047;
    private static readonly double bBold = 3.703;

    private static readonly double boldFlatDelayFactor = 1;
    private static readonly double boldVDelayFactor = 0.65;

    private static readonly double aXtraBold = 0.0047;
    private static readonly double bXtraBold = 2.703;

    private static readonly double xtraBoldFlatDelayFactor = 1;
    private static readonly double xtraBoldVDelayFactor = 0.60;

    public static double CalculateMildFlatPulseDelay(double pulseVolume)
    {
        // Pulse volume 50: 0.235 + 5.703 = 5.938, and 50 / 5.938 ≈ 8.42.
        return pulseVolume / ((aMild * pulseVolume + bMild) * mildFlatDelayFactor);
    }

    public static double CalculateMildVPulseDelay(double pulseVolume)
    {
        // Pulse volume 50: 5.938 × 0.7 ≈ 4.157, giving about 12.03, longer than the flat 8.42.
        return pulseVolume / ((aMild * pulseVolume + bMild) * mildVDelayFactor);
    }

    public static double CalculateMediumFlatPulseDelay(double pulseVolume)
    {
        return pulseVolume / ((aMedium * pulseVolume + bMedium) * mediumFlatDelayFactor);
    }

    public static double CalculateMediumVPulseDelay(double pulseVolume)
    {
        return pulseVolume / ((aMedium * pulseVolume + bMedium) * mediumVDelayFactor);
    }

    public static double CalculateBoldFlatPulseDelay(double pulseVolume)
    {
        return pulseVolume / ((aBold * pulseVolume + bBold) * boldFlatDelayFactor);
    }

    public static double CalculateBoldVPulseDelay(double pulseVolume)
    {
        return pulseVolume / ((aBold * pulseVolume + bBold) * boldVDelayFactor);
    }

    public static double CalculateXtraBoldFlatPulseDelay(double pulseVolume)
    {
        // Pulse volume 50: 50 / 2.938 ≈ 17.02, about twice the mild flat pause.
        return pulseVolume / ((aXtraBold * pulseVolume + bXtraBold) * xtraBoldFlatDelayFactor);
    }

    public static double CalculateXtraBoldVPulseDelay(double pulseVolume)
    {
        return pulseVolume / ((aXtraBold * pulseVolume + bXtraBold) * xtraBoldVDelayFactor);
    }
}
