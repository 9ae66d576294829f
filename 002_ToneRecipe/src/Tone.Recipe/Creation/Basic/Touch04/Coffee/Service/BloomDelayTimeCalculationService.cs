/*
 * Computes the pause after the bloom pulse as the bloom volume divided by a volume-dependent
 * factor. The factor comes from one of two straight lines, chosen by whether the total volume is
 * at most 3200 ml. It is rounded to two decimals before dividing. The result is multiplied by a
 * strength factor and raised to at least 28 s.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

public class BloomDelayTimeCalculationService
{
    /// <summary>
    /// The boundary is inclusive: exactly 3200 ml still uses the basket 1 line.
    /// </summary>
    private static readonly double basket1MaxVolume = 3200; //ml
    private static readonly double aBasket1 = -0.00064516;
    private static readonly double bBasket1 = 10.064516;
    private static readonly double aBasket2 = -0.0011765;
    private static readonly double bBasket2 = 13.88235;
    
    /// <summary>
    /// All four strength factors are 1, so the four public methods return the same value for the
    /// same input.
    /// </summary>
    private static readonly double mildDelayFactor = 1;
    private static readonly double mediumDelayFactor = 1;
    private static readonly double boldDelayFactor = 1;
    private static readonly double xtraBoldDelayFactor = 1;

    /// <summary>
    /// Lower bound in seconds, applied after the strength factor.
    /// </summary>
    private static readonly double minBloomDelay = 28; //s
    
    /// <summary>
    /// Example: 2000 ml total with 330 ml bloom uses factor round(8.774, 2) = 8.77 and gives 37.63
    /// s. 1000 ml total with 150 ml bloom gives 15.92 s, which is raised to 28.
    /// </summary>
    public static double CalculateMildBloomDelay(double totalVolume, double bloomVolume)
    {
        double bloomDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            bloomDelay = bloomVolume / calculateBasket1Factor(totalVolume) * mildDelayFactor;
        }
        else
        {
            //Basket2
            bloomDelay = bloomVolume / calculateBasket2Factor(totalVolume) * mildDelayFactor;
        }
        
        if (bloomDelay < minBloomDelay)
        {
            bloomDelay = minBloomDelay;
        }
        
        return bloomDelay;
    }
    
    /// <summary>
    /// Same steps as the mild variant; only the strength factor differs.
    /// </summary>
    public static double CalculateMediumBloomDelay(double totalVolume, double bloomVolume)
    {
        double bloomDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            bloomDelay = bloomVolume / calculateBasket1Factor(totalVolume) * mediumDelayFactor;
        }
        else
        {
            //Basket2
            bloomDelay = bloomVolume / calculateBasket2Factor(totalVolume) * mediumDelayFactor;
        }

        if (bloomDelay < minBloomDelay)
        {
            bloomDelay = minBloomDelay;
        }
        
        return bloomDelay;
    }
    
    /// <summary>
    /// Same steps as the mild variant with the bold strength factor.
    /// </summary>
    public static double CalculateBoldBloomDelay(double totalVolume, double bloomVolume)
    {
        double bloomDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            bloomDelay = bloomVolume / calculateBasket1Factor(totalVolume) * boldDelayFactor;
        }
        else
        {
            //Basket2
            bloomDelay = bloomVolume / calculateBasket2Factor(totalVolume) * boldDelayFactor;
        }

        if (bloomDelay < minBloomDelay)
        {
            bloomDelay = minBloomDelay;
        }
        
        return bloomDelay;
    }
    
    /// <summary>
    /// Same steps as the mild variant with the extra bold strength factor.
    /// </summary>
    public static double CalculateXtraBoldBloomDelay(double totalVolume, double bloomVolume)
    {
        double bloomDelay;
        if (totalVolume <= basket1MaxVolume)
        {
            //Basket1
            bloomDelay = bloomVolume / calculateBasket1Factor(totalVolume) * xtraBoldDelayFactor;
        }
        else
        {
            //Basket2
            bloomDelay = bloomVolume / calculateBasket2Factor(totalVolume) * xtraBoldDelayFactor;
        }

        if (bloomDelay < minBloomDelay)
        {
            bloomDelay = minBloomDelay;
        }
        
        return bloomDelay;
    }
    
    private static double calculateBasket1Factor(double totalVolume)
    {
        // At 3200 ml this line gives 8.000004, which is used as 8.00.
        return Math.Round(aBasket1 * totalVolume + bBasket1, 2);
    }
    
    private static double calculateBasket2Factor(double totalVolume)
    {
        // Just above 3200 ml this line gives 10.12, compared with 8.00 from the basket 1 line at
        // 3200 ml.
        return Math.Round(aBasket2 * totalVolume + bBasket2, 2);
    }
}
