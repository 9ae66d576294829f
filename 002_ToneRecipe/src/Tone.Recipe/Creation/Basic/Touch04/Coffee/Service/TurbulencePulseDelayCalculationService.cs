/*
 * Computes the pause between coffee turbulence pulses as the volume of one pulse divided by a
 * factor that falls linearly with total volume. Each strength has two lines, chosen by whether the
 * total is at most 3200 ml. The factor is rounded to two decimals before dividing, and the result
 * is raised to at least 5 s.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

public class TurbulencePulseDelayCalculationService
{
    /// <summary>
    /// The limit is inclusive: 3200 ml uses the basket 1 lines.
    /// </summary>
    private static readonly double basket1MaxVolume = 3200; //ml
    private static readonly double minDelay = 5; //s
    
    /// <summary>
    /// All strengths share the same slopes. Each basket 1 intercept is 2 below the previous
    /// strength, and so is each basket 2 intercept. Stronger recipes therefore divide by a smaller
    /// factor and pause longer for the same pulse volume.
    /// </summary>
    private static readonly double aMildBasket1 = -0.00064516;
    private static readonly double bMildBasket1 = 15.064516;
    private static readonly double aMildBasket2 = -0.00117647;
    private static readonly double bMildBasket2 = 18.88235;
    
    private static readonly double aMediumBasket1 = -0.00064516;
    private static readonly double bMediumBasket1 = 13.064516;
    private static readonly double aMediumBasket2 = -0.00117647;
    private static readonly double bMediumBasket2 = 16.88235;
    
    private static readonly double aBoldBasket1 = -0.00064516;
    private static readonly double bBoldBasket1 = 11.064516;
    private static readonly double aBoldBasket2 = -0.00117647;
    private static readonly double bBoldBasket2 = 14.88235;
    
    private static readonly double aXtraBoldBasket1 = -0.00064516;
    private static readonly double bXtraBoldBasket1 = 9.064516;
    private static readonly double aXtraBoldBasket2 = -0.00117647;
    private static readonly double bXtraBoldBasket2 = 12.88235;
    
    /// <summary>
    /// Example: 2000 ml with 200 ml pulses uses round(13.774, 2) = 13.77 and gives about 14.52 s.
    /// 3600 ml with 360 ml pulses takes the basket 2 line, round(14.647, 2) = 14.65, and gives
    /// about 24.57 s.
    /// </summary>
    public static double CalculateMildPulseDelay(double totalVolume, double pulseVolume)
    {
        double pulseDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            pulseDelay = pulseVolume / Math.Round(aMildBasket1 * totalVolume + bMildBasket1, 2);
        }
        else
        {
            //Basket2
            pulseDelay = pulseVolume / Math.Round(aMildBasket2 * totalVolume + bMildBasket2, 2);
        }

        // The floor applies after the division, so small pulses never pause less than 5 s.
        if (pulseDelay < minDelay)
        {
            pulseDelay = minDelay;
        }
        
        return pulseDelay;
    }
    
    /// <summary>
    /// Same steps as the mild variant with the medium lines; 2000 ml and 200 ml give a factor of
    /// 11.77 and about 16.99 s.
    /// </summary>
    public static double CalculateMediumPulseDelay(double totalVolume, double pulseVolume)
    {
        double pulseDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            pulseDelay = pulseVolume / Math.Round(aMediumBasket1 * totalVolume + bMediumBasket1, 2);
        }
        else
        {
            //Basket2
            pulseDelay = pulseVolume / Math.Round(aMediumBasket2 * totalVolume + bMediumBasket2, 2);
        }

        if (pulseDelay < minDelay)
        {
            pulseDelay = minDelay;
        }
        
        return pulseDelay;
    }
    
    /// <summary>
    /// Same steps with the bold lines; at 1000 ml a 100 ml pulse uses 10.42 and gives about 9.60 s,
    /// above the floor.
    /// </summary>
    public static double CalculateBoldPulseDelay(double totalVolume, double pulseVolume)
    {
        double pulseDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            pulseDelay = pulseVolume / Math.Round(aBoldBasket1 * totalVolume + bBoldBasket1, 2);
        }
        else
        {
            //Basket2
            pulseDelay = pulseVolume / Math.Round(aBoldBasket2 * totalVolume + bBoldBasket2, 2);
        }

        if (pulseDelay < minDelay)
        {
            pulseDelay = minDelay;
        }
        
        return pulseDelay;
    }
    
    /// <summary>
    /// Same steps with the extra bold lines, which give the smallest factors; at 2000 ml the factor
    /// is 7.77, so 200 ml pauses about 25.74 s.
    /// </summary>
    public static double CalculateXtraBoldPulseDelay(double totalVolume, double pulseVolume)
    {
        double pulseDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            pulseDelay = pulseVolume / Math.Round(aXtraBoldBasket1 * totalVolume + bXtraBoldBasket1, 2);
        }
        else
        {
            //Basket2
            pulseDelay = pulseVolume / Math.Round(aXtraBoldBasket2 * totalVolume + bXtraBoldBasket2, 2);
        }

        if (pulseDelay < minDelay)
        {
            pulseDelay = minDelay;
        }
        
        return pulseDelay;
    }
}
