/*
 * Computes the pause between tea turbulence pulses with the same scheme as the coffee version. One
 * pulse's volume is divided by a linear, volume-dependent factor rounded to two decimals. There
 * are separate lines at or below and above 3200 ml, and a 5 s floor. Only mild, medium and bold
 * exist here.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Tea.Service;

public class TurbulencePulseDelayCalculationService
{
    private static readonly double basket1MaxVolume = 3200; //ml
    private static readonly double minDelay = 5; //s
    
    /// <summary>
    /// All strengths share the same slopes. Basket 1 intercepts step down by 2.5 from 18 to 13, and
    /// basket 2 intercepts by about 2.5 from 20.76 to 15.77, so stronger teas pause longer for the
    /// same pulse.
    /// </summary>
    private static readonly double aMildBasket1 = -0.000645161;
    private static readonly double bMildBasket1 = 18;
    private static readonly double aMildBasket2 = -0.00117647;
    private static readonly double bMildBasket2 = 20.7647059;
    
    private static readonly double aMediumBasket1 = -0.000645161;
    private static readonly double bMediumBasket1 = 15.5;
    private static readonly double aMediumBasket2 = -0.00117647;
    private static readonly double bMediumBasket2 = 18.2647;
    
    private static readonly double aBoldBasket1 = -0.000645161;
    private static readonly double bBoldBasket1 = 13;
    private static readonly double aBoldBasket2 = -0.00117647;
    private static readonly double bBoldBasket2 = 15.765;
    
    /// <summary>
    /// Example: at 2000 ml the mild factor is round(16.7097, 2) = 16.71, so a 200 ml pulse pauses
    /// about 11.97 s.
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

        if (pulseDelay < minDelay)
        {
            pulseDelay = minDelay;
        }
        
        return pulseDelay;
    }
    
    /// <summary>
    /// Same steps with the medium lines; at 2000 ml the factor is 14.21, so 200 ml gives about
    /// 14.07 s.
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
    /// Same steps with the bold lines; at 3600 ml the basket 2 factor is round(11.5297, 2) = 11.53,
    /// so 200 ml gives about 17.35 s.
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

        // The floor is applied after the division, as in the other strengths.
        if (pulseDelay < minDelay)
        {
            pulseDelay = minDelay;
        }

        return pulseDelay;
    }
}
