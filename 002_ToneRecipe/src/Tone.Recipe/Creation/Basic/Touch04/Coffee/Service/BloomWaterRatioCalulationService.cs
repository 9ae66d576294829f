/*
 * Maps grams of ground coffee to the share of total water used for the bloom. It is 0.15 at or
 * below 50 g and 0.195 at or above 65 g, with 0.003 per gram in between, which meets both ends; 55
 * g gives 0.165.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

internal class BloomWaterRatioCalulationService
{
    private static readonly double coffeeGroundMin = 50; //g
    private static readonly double coffeeGroundMax = 65; //g

    private static readonly double bloomWaterRatioMin = 0.15;
    private static readonly double bloomWaterRatioMax = 0.195;

    private static readonly double a =
        0.003;

    public static double CalculateBloomWaterRatio(double groundCoffee)
    {
        double ratio;
        if (groundCoffee <= coffeeGroundMin)
        {
            ratio = bloomWaterRatioMin;
        }
        else if (groundCoffee >= coffeeGroundMax)
        {
            ratio = bloomWaterRatioMax;
        }
        else
        {
            ratio = a * groundCoffee;
        }
        return ratio;
    }
}
