/*
 * Computes the bloom pause as the bloom volume divided by a factor that falls linearly with total
 * volume. One line applies up to 3200 and another above it. The factor is rounded to two decimals,
 * the result is scaled by a strength factor and raised to at least 20. The three public methods
 * differ only in that strength factor, and all three are 1, so they return the same values.
 */
using System;

namespace Tone.Recipe.Creation.Basic.Touch04.Tea.Service
{
    public class BloomDelayTimeCalculationService
    {
        private static readonly double basket1MaxVolume = 3200;

        private static readonly double aBasket1 = -1.61290E-04;
        private static readonly double bBasket1 = 4.50000E+00;
        private static readonly double aBasket2 = -5.88235E-04;
        private static readonly double bBasket2 = 6.88235E+00;

        private static readonly double mildDelayFactor = 1;
        private static readonly double mediumDelayFactor = 1;
        private static readonly double boldDelayFactor = 1;

        private static readonly double minBloomDelay = 20;

        public static double CalculateMildBloomDelay(double totalVolume, double bloomVolume)
        {
            double delayTime;

            // Example: total 2000 and bloom 72 give a factor of 4.18 and 72 / 4.18 ≈ 17.2, which
            // the floor below lifts to 20.
            if (totalVolume <= basket1MaxVolume)
                delayTime = (bloomVolume / calculateBasket1Factor(totalVolume)) * mildDelayFactor;

            else
                delayTime = (bloomVolume / calculateBasket2Factor(totalVolume)) * mildDelayFactor;

            if (delayTime < minBloomDelay)
            {
                delayTime = minBloomDelay;
            }

            return delayTime;
        }

        public static double CalculateMediumBloomDelay(double totalVolume, double bloomVolume)
        {
            double delayTime;

            // Example above 3200: total 3600 and bloom 129.6 give a factor of 4.76 and a delay of
            // about 27.2.
            if (totalVolume <= basket1MaxVolume)
                delayTime = (bloomVolume / calculateBasket1Factor(totalVolume)) * mediumDelayFactor;

            else
                delayTime = (bloomVolume / calculateBasket2Factor(totalVolume)) * mediumDelayFactor;

            if (delayTime < minBloomDelay)
            {
                delayTime = minBloomDelay;
            }

            return delayTime;
        }

        public static double CalculateBoldBloomDelay(double totalVolume, double bloomVolume)
        {
            double delayTime;

            if (totalVolume <= basket1MaxVolume)
                delayTime = (bloomVolume / calculateBasket1Factor(totalVolume)) * boldDelayFactor;

            else
                delayTime = (bloomVolume / calculateBasket2Factor(totalVolume)) * boldDelayFactor;

            if (delayTime < minBloomDelay)
            {
                delayTime = minBloomDelay;
            }

            return delayTime;
        }

        /// <summary>
        /// Rounding happens before the division, so the delay uses the rounded factor: 4.17742
        /// becomes 4.18.
        /// </summary>
        private static double calculateBasket1Factor(double totalVolume)
        {
            return Math.Round(aBasket1 * totalVolume + bBasket1, 2);
        }

        private static double calculateBasket2Factor(double totalVolume)
        {
            return Math.Round(aBasket2 * totalVolume + bBasket2, 2);
        }
    }
}
