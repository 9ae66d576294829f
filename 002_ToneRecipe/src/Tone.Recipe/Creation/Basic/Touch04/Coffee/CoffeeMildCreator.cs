/*
 * Supplies the mild strength settings and delay formulas that the Touch04 coffee template calls
 * through these overrides during Create.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

namespace Tone.Recipe.Creation.Basic.Touch04.Coffee;

public class CoffeeMildCreator: BasicCoffeeRecipeCreator
{
    /// <summary>
    /// Turbulence takes 40% of the total in 4 pulses, 10% per pulse. Temperatures are 91 for bloom
    /// and turbulence and 89 for development, with one bloom pulse and one development pulse.
    /// </summary>
    protected override void SetRecipeValues(BasicRecipeModel basicRecipeDefinition)
    {
        basicRecipeDefinition.Bloom.Temperature = 91;
        basicRecipeDefinition.Bloom.PulseDelay = 0;
        basicRecipeDefinition.Bloom.NumberOfPulses = 1;

        basicRecipeDefinition.Turbulence.WaterRatio = 0.4;
        basicRecipeDefinition.Turbulence.Temperature = 91;
        basicRecipeDefinition.Turbulence.NumberOfPulses = 4;
    
        basicRecipeDefinition.Development.Temperature = 89;
        basicRecipeDefinition.Development.PulseDelay = 0;
        basicRecipeDefinition.Development.NumberOfPulses = 1;
    }
    
    protected override double CalculateBloomDelay(double totalVolume, double bloomVolume)
    {
        return BloomDelayTimeCalculationService.CalculateMildBloomDelay(totalVolume, bloomVolume);
    }

    /// <summary>
    /// For 2000 ml each pulse holds 200 ml and the mild factor is 13.77, giving about 14.52 s and a
    /// phase delay of 10.17 s at factor 0.7.
    /// </summary>
    protected override double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume)
    {
        return TurbulencePulseDelayCalculationService.CalculateMildPulseDelay(totalVolume, pulseVolume);
    }

    protected override double CalculateTurbulencePhaseDelay(double pulseDelay)
    {
        return TurbulencePhaseDelayCalculationService.CalculateMildPhaseDelay(pulseDelay);
    }
}
