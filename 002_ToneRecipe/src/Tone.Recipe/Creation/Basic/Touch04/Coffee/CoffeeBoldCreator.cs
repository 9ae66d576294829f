/*
 * Supplies the bold strength settings and delay formulas that the Touch04 coffee template calls
 * through these overrides during Create.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

namespace Tone.Recipe.Creation.Basic.Touch04.Coffee;

public class CoffeeBoldCreator: BasicCoffeeRecipeCreator
{
    /// <summary>
    /// The bloom water ratio is not set here because Create derives it from the ground coffee
    /// first, and the delays are computed later. Bloom and turbulence run at 93 and development at
    /// 91. Turbulence takes 60% of the total in 6 pulses, so each pulse is 10% of the total.
    /// </summary>
    protected override void SetRecipeValues(BasicRecipeModel basicRecipeDefinition)
    {
        basicRecipeDefinition.Bloom.Temperature = 93;
        basicRecipeDefinition.Bloom.PulseDelay = 0;
        basicRecipeDefinition.Bloom.NumberOfPulses = 1;

        basicRecipeDefinition.Turbulence.WaterRatio = 0.6;
        basicRecipeDefinition.Turbulence.Temperature = 93;
        basicRecipeDefinition.Turbulence.NumberOfPulses = 6;
    
        basicRecipeDefinition.Development.Temperature = 91;
        basicRecipeDefinition.Development.PulseDelay = 0;
        basicRecipeDefinition.Development.NumberOfPulses = 1;
    }
    
    protected override double CalculateBloomDelay(double totalVolume, double bloomVolume)
    {
        return BloomDelayTimeCalculationService.CalculateBoldBloomDelay(totalVolume, bloomVolume);
    }

    /// <summary>
    /// For 2000 ml each pulse holds 200 ml and the bold basket-1 factor is 9.77, giving about 20.47
    /// s; the phase delay then becomes 16.38 s.
    /// </summary>
    protected override double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume)
    {
        return TurbulencePulseDelayCalculationService.CalculateBoldPulseDelay(totalVolume, pulseVolume);
    }
    
    protected override double CalculateTurbulencePhaseDelay(double pulseDelay)
    {
        return TurbulencePhaseDelayCalculationService.CalculateBoldPhaseDelay(pulseDelay);
    }
}
