/*
 * Supplies the medium strength settings and delay formulas that the Touch04 coffee template calls
 * through these overrides during Create.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

namespace Tone.Recipe.Creation.Basic.Touch04.Coffee;

public class CoffeeMediumCreator: BasicCoffeeRecipeCreator
{
    /// <summary>
    /// Bloom and turbulence run at 92 and development at 90. Turbulence takes half the total in 5
    /// pulses, again 10% of the total per pulse. The bloom ratio comes from the ground coffee, not
    /// from here.
    /// </summary>
    protected override void SetRecipeValues(BasicRecipeModel basicRecipeDefinition)
    {
        basicRecipeDefinition.Bloom.Temperature = 92;
        basicRecipeDefinition.Bloom.PulseDelay = 0;
        basicRecipeDefinition.Bloom.NumberOfPulses = 1;
        
        basicRecipeDefinition.Turbulence.WaterRatio = 0.5;
        basicRecipeDefinition.Turbulence.Temperature = 92;
        basicRecipeDefinition.Turbulence.NumberOfPulses = 5;
    
        basicRecipeDefinition.Development.Temperature = 90;
        basicRecipeDefinition.Development.PulseDelay = 0;
        basicRecipeDefinition.Development.NumberOfPulses = 1;
    }

    protected override double CalculateBloomDelay(double totalVolume, double bloomVolume)
    {
        return BloomDelayTimeCalculationService.CalculateMediumBloomDelay(totalVolume, bloomVolume);
    }

    /// <summary>
    /// For 2000 ml each pulse holds 200 ml and the medium factor is 11.77, giving about 16.99 s; at
    /// factor 0.75 the phase delay is 12.74 s.
    /// </summary>
    protected override double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume)
    {
        return TurbulencePulseDelayCalculationService.CalculateMediumPulseDelay(totalVolume, pulseVolume);
    }

    protected override double CalculateTurbulencePhaseDelay(double pulseDelay)
    {
        return TurbulencePhaseDelayCalculationService.CalculateMediumPhaseDelay(pulseDelay);
    }
}
