/*
 * Supplies the Xtra Bold coffee presets and delay formulas to BasicCoffeeRecipeCreator. It uses
 * the highest temperatures and 5 turbulence pulses, and each delay hook forwards its argument
 * unchanged to the XtraBold variant of a calculation service.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch03.Coffee.Service;

namespace Tone.Recipe.Creation.Basic.Touch03.Coffee
{
    public class CoffeeXtraBoldCreator : BasicCoffeeRecipeCreator
    {
        /// <summary>
        /// Flat vessel: 0.18 bloom and 0.62 turbulence leave only 0.20 for development. For 500
        /// that gives 90, 310 and 100, with 310 split into 5 pulses of 62, and development then
        /// lasts 100 / 5 = 20.
        /// </summary>
        protected override void SetFlatRecipeValues(BasicRecipeModel basicRecipeDefinition)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 0.18;
            basicRecipeDefinition.Bloom.Flow = 8;
            basicRecipeDefinition.Bloom.Temperature = 94;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 20;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.62;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = 94;
            basicRecipeDefinition.Turbulence.PulseDelay = 10;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 5;
            basicRecipeDefinition.Turbulence.PhaseDelay = 14;

            basicRecipeDefinition.Development.Flow = 5;
            basicRecipeDefinition.Development.Temperature = 92;
            basicRecipeDefinition.Development.PulseDelay = 0;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }

        /// <summary>
        /// V vessel: the turbulence share is 0.42, the same as the Bold V preset, giving 90, 210
        /// and 200 for 500 and 42 per turbulence pulse. The pulse count and delays differ from
        /// Bold.
        /// </summary>
        protected override void SetVRecipeValues(BasicRecipeModel basicRecipeDefinition)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 0.18;
            basicRecipeDefinition.Bloom.Flow = 8;
            basicRecipeDefinition.Bloom.Temperature = 94;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 25;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.42;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = 94;
            basicRecipeDefinition.Turbulence.PulseDelay = 12;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 5;
            basicRecipeDefinition.Turbulence.PhaseDelay = 4;

            basicRecipeDefinition.Development.Flow = 5;
            basicRecipeDefinition.Development.Temperature = 92;
            basicRecipeDefinition.Development.PulseDelay = 0;
            basicRecipeDefinition.Development.NumberOfPulses = 1;
        }

        /// <summary>
        /// Takes the bloom volume (90 for a 500 recipe) and returns the bloom phase delay.
        /// </summary>
        protected override double CalculateFlatBloomDelay(double bloomVolume)
        {
            return BloomDelayTimeCalculationService.CalculateXtraBoldFlatBloomDelay(bloomVolume);
        }

        protected override double CalculateVBloomDelay(double bloomVolume)
        {
            return BloomDelayTimeCalculationService.CalculateXtraBoldVBloomDelay(bloomVolume);
        }

        /// <summary>
        /// Receives the per-pulse turbulence volume, which is 62 for a flat 500 recipe.
        /// </summary>
        protected override double CalculateFlatTurbulencePulseDelay(double pulseVolume)
        {
           return TurbulencePulseDelayCalculationService.CalculateXtraBoldFlatPulseDelay(pulseVolume);
        }

        protected override double CalculateVTurbulencePulseDelay(double pulseVolume)
        {
            return TurbulencePulseDelayCalculationService.CalculateXtraBoldVPulseDelay(pulseVolume);
        }

        /// <summary>
        /// Receives the pulse delay that the base class has just computed.
        /// </summary>
        protected override double CalculateFlatTurbulencePhaseDelay(double pulseDelay)
        {
           return TurbulencePhaseDelayCalculationService.CalculateXtraBoldFlatPhaseDelay(pulseDelay);
        }

        protected override double CalculateVTurbulencePhaseDelay(double pulseDelay)
        {
            return TurbulencePhaseDelayCalculationService.CalculateXtraBoldVPhaseDelay(pulseDelay);
        }
    }
}
