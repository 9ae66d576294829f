/*
 * Supplies the Mild coffee presets and delay formulas to BasicCoffeeRecipeCreator. It has the
 * smallest turbulence shares and the fewest turbulence pulses (2) of the coffee creators, and each
 * delay hook forwards its argument unchanged to the Mild variant of a calculation service.
 */
using Tone.Recipe.Creation.Basic.Models;

namespace Tone.Recipe.Creation.Basic.Touch03.Coffee
{
    public class CoffeeMildCreator : BasicCoffeeRecipeCreator
    {
        /// <summary>
        /// Flat vessel: 0.18 bloom and 0.35 turbulence leave 0.47 for development, the largest
        /// remainder among the flat coffee presets. For 500 that gives 90, 175 and 235, with 175
        /// split into 2 pulses of 87.5.
        /// </summary>
        protected override void SetFlatRecipeValues(BasicRecipeModel basicRecipeDefinition)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 0.18;
            basicRecipeDefinition.Bloom.Flow = 8;
            basicRecipeDefinition.Bloom.Temperature = 91;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 20;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.35;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = 91;
            basicRecipeDefinition.Turbulence.PulseDelay = 8;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 2;
            basicRecipeDefinition.Turbulence.PhaseDelay = 10;

            // Development runs at flow 5 in a single pulse, so its duration is the remaining
            // volume divided by 5, which is 235 / 5 = 47 for a 500 flat recipe.
            basicRecipeDefinition.Development.Flow = 5;
            basicRecipeDefinition.Development.Temperature = 89;
            basicRecipeDefinition.Development.PulseDelay = 0;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }
        /// <summary>
        /// V vessel: the turbulence share is 0.30, so 500 gives 90, 150 and 260, and each of the 2
        /// turbulence pulses carries 75.
        /// </summary>
        protected override void SetVRecipeValues(BasicRecipeModel basicRecipeDefinition)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 0.18;
            basicRecipeDefinition.Bloom.Flow = 8;
            basicRecipeDefinition.Bloom.Temperature = 91;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 25;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.30;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = 91;
            basicRecipeDefinition.Turbulence.PulseDelay = 10;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 2;
            basicRecipeDefinition.Turbulence.PhaseDelay = 10;

            basicRecipeDefinition.Development.Flow = 5;
            basicRecipeDefinition.Development.Temperature = 89;
            basicRecipeDefinition.Development.PulseDelay = 0;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }

        /// <summary>
        /// Takes the bloom volume and returns the bloom phase delay.
        /// </summary>
        protected override double CalculateFlatBloomDelay(double bloomVolume)
        {
            return Service.BloomDelayTimeCalculationService.CalculateMildFlatBloomDelay(bloomVolume);
        }

        protected override double CalculateVBloomDelay(double bloomVolume)
        {
            return Service.BloomDelayTimeCalculationService.CalculateMildVBloomDelay(bloomVolume);
        }

        /// <summary>
        /// Takes the per-pulse turbulence volume; the result becomes the turbulence pulse delay.
        /// </summary>
        protected override double CalculateFlatTurbulencePulseDelay(double pulseVolume)
        {
           return Service.TurbulencePulseDelayCalculationService.CalculateMildFlatPulseDelay(pulseVolume);
        }

        protected override double CalculateVTurbulencePulseDelay(double pulseVolume)
        {
            return Service.TurbulencePulseDelayCalculationService.CalculateMildVPulseDelay(pulseVolume);
        }

        /// <summary>
        /// Takes the turbulence pulse delay and returns the turbulence phase delay; the base class
        /// calls it after the pulse-delay hook.
        /// </summary>
        protected override double CalculateFlatTurbulencePhaseDelay(double pulseDelay)
        {
           return Service.TurbulencePhaseDelayCalculationService.CalculateMildFlatPhaseDelay(pulseDelay);
        }

        protected override double CalculateVTurbulencePhaseDelay(double pulseDelay)
        {
            return Service.TurbulencePhaseDelayCalculationService.CalculateMildVPhaseDelay(pulseDelay);
        }
    }
}
