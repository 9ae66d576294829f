/*
 * Supplies the Medium coffee presets and delay formulas to BasicCoffeeRecipeCreator. There is no
 * using directive for the service namespace, so each delay hook reaches the calculation services
 * through the Service prefix and forwards its argument unchanged to the Medium variant.
 */
using Tone.Recipe.Creation.Basic.Models;

namespace Tone.Recipe.Creation.Basic.Touch03.Coffee
{
    public class CoffeeMediumCreator : BasicCoffeeRecipeCreator
    {
        /// <summary>
        /// Flat vessel: 0.18 bloom and 0.44 turbulence leave 0.38 of the total for development. For
        /// 500 that gives 90, 220 and 190, and 220 over 3 pulses passes about 73.33 per pulse to
        /// the pulse-delay formula.
        /// </summary>
        protected override void SetFlatRecipeValues(BasicRecipeModel basicRecipeDefinition)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 0.18;
            basicRecipeDefinition.Bloom.Flow = 8;
            // Temperatures sit one degree below the Bold presets, and development runs two degrees
            // under bloom and turbulence.
            basicRecipeDefinition.Bloom.Temperature = 92;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 20;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.44;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = 92;
            basicRecipeDefinition.Turbulence.PulseDelay = 8;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 3;
            basicRecipeDefinition.Turbulence.PhaseDelay = 8;

            basicRecipeDefinition.Development.Flow = 5;
            basicRecipeDefinition.Development.Temperature = 90;
            basicRecipeDefinition.Development.PulseDelay = 0;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }
        /// <summary>
        /// V vessel: the turbulence share is 0.36, so 500 gives 90, 180 and 230, and each of the 3
        /// turbulence pulses carries 60.
        /// </summary>
        protected override void SetVRecipeValues(BasicRecipeModel basicRecipeDefinition)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 0.18;
            basicRecipeDefinition.Bloom.Flow = 8;
            basicRecipeDefinition.Bloom.Temperature = 92;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 25;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.36;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = 92;
            basicRecipeDefinition.Turbulence.PulseDelay = 10;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 3;
            basicRecipeDefinition.Turbulence.PhaseDelay = 8;

            basicRecipeDefinition.Development.Flow = 5;
            basicRecipeDefinition.Development.Temperature = 90;
            basicRecipeDefinition.Development.PulseDelay = 0;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }

        /// <summary>
        /// Receives the bloom volume (ratio times total) and returns the bloom phase delay.
        /// </summary>
        protected override double CalculateFlatBloomDelay(double bloomVolume)
        {
            return Service.BloomDelayTimeCalculationService.CalculateMediumFlatBloomDelay(bloomVolume);
        }

        protected override double CalculateVBloomDelay(double bloomVolume)
        {
            return Service.BloomDelayTimeCalculationService.CalculateMediumVBloomDelay(bloomVolume);
        }

        /// <summary>
        /// Receives one pulse's volume, which is the turbulence volume divided by NumberOfPulses.
        /// </summary>
        protected override double CalculateFlatTurbulencePulseDelay(double pulseVolume)
        {
           return Service.TurbulencePulseDelayCalculationService.CalculateMediumFlatPulseDelay(pulseVolume);
        }

        protected override double CalculateVTurbulencePulseDelay(double pulseVolume)
        {
            return Service.TurbulencePulseDelayCalculationService.CalculateMediumVPulseDelay(pulseVolume);
        }

        /// <summary>
        /// Receives the turbulence pulse delay, which the base class computes just before this
        /// call.
        /// </summary>
        protected override double CalculateFlatTurbulencePhaseDelay(double pulseDelay)
        {
           return Service.TurbulencePhaseDelayCalculationService.CalculateMediumFlatPhaseDelay(pulseDelay);
        }

        protected override double CalculateVTurbulencePhaseDelay(double pulseDelay)
        {
            return Service.TurbulencePhaseDelayCalculationService.CalculateMediumVPhaseDelay(pulseDelay);
        }
    }
}
