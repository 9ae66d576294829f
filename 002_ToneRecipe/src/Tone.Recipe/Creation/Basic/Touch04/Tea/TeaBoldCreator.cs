/*
 * Bold tea settings for BasicTeaRecipeCreator: one bloom pour, seven turbulence pulses taking 0.6
 * of the total, and one development pour with the remainder, all at the input temperature. The
 * three delays come from the bold variants of the delay services.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch04.Tea.Service;

namespace Tone.Recipe.Creation.Basic.Touch04.Tea
{
    public class TeaBoldCreator : BasicTeaRecipeCreator
    {
        protected override void SetRecipeValues(BasicRecipeModel basicRecipeDefinition, double temperature)
        {
            // A bloom ratio of 3 times the base's 12 per 1000 gives 0.036 of the total, so
            // development gets 1 − 0.036 − 0.6 = 0.364 of it. The converter then yields 2 + 14 + 1
            // = 17 data points.
            basicRecipeDefinition.Bloom.WaterRatio = 3;
            basicRecipeDefinition.Bloom.Temperature = temperature;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.6;
            basicRecipeDefinition.Turbulence.Temperature = temperature;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 7;

            basicRecipeDefinition.Development.Temperature = temperature;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }

        protected override double CalculateBloomDelay(double totalVolume, double bloomVolume)
        {
            return BloomDelayTimeCalculationService.CalculateBoldBloomDelay(totalVolume, bloomVolume);
        }

        protected override double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume)
        {
            return TurbulencePulseDelayCalculationService.CalculateBoldPulseDelay(totalVolume, pulseVolume);
        }

        protected override double CalculateTurbulencePhaseDelay(double pulseDelay)
        {
            return TurbulencePhaseDelayCalculationService.CalculateBoldPhaseDelay(pulseDelay);
        }
    }
}
