/*
 * Supplies the extra bold strength settings and delay formulas that the Touch04 coffee template
 * calls through these overrides during Create.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

namespace Tone.Recipe.Creation.Basic.Touch04.Coffee;

public class CoffeeXtraBoldCreator: BasicCoffeeRecipeCreator
{
    /// <summary>
    /// Turbulence takes 70% of the total in 7 pulses, 10% per pulse, leaving development 30% minus
    /// the bloom share. Temperatures are 94 for bloom and turbulence and 92 for development.
    /// </summary>
    protected override void SetRecipeValues(BasicRecipeModel basicRecipeDefinition)
    {
        basicRecipeDefinition.Bloom.Temperature = 94;
        basicRecipeDefinition.Bloom.PulseDelay = 0;
        basicRecipeDefinition.Bloom.NumberOfPulses = 1;

        basicRecipeDefinition.Turbulence.WaterRatio = 0.7;
        basicRecipeDefinition.Turbulence.Temperature = 94;
        basicRecipeDefinition.Turbulence.NumberOfPulses = 7;
    
        basicRecipeDefinition.Development.Temperature = 92;
        basicRecipeDefinition.Development.PulseDelay = 0;
        basicRecipeDefinition.Development.NumberOfPulses = 1;
    }
    
    protected override double CalculateBloomDelay(double totalVolume, double bloomVolume)
    {
        return BloomDelayTimeCalculationService.CalculateXtraBoldBloomDelay(totalVolume, bloomVolume);
    }

    /// <summary>
    /// For 2000 ml each pulse holds 200 ml; over a factor of 7.77 that gives about 25.74 s, and the
    /// phase delay at 0.85 is 21.88 s.
    /// </summary>
    protected override double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume)
    {
        return TurbulencePulseDelayCalculationService.CalculateXtraBoldPulseDelay(totalVolume, pulseVolume);
    }
    
    protected override double CalculateTurbulencePhaseDelay(double pulseDelay)
    {
        return TurbulencePhaseDelayCalculationService.CalculateXtraBoldPhaseDelay(pulseDelay);
    }
}
