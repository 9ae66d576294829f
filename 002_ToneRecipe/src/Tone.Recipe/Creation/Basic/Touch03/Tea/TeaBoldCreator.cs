/*
 * Tea Bold presets for BasicTeaRecipeCreator: the caller's temperature goes to all three phases,
 * and turbulence and development each run in 6 pulses.
 */
using Tone.Recipe.Creation.Basic.Models;

namespace Tone.Recipe.Creation.Basic.Touch03.Tea
{
    public class TeaBoldCreator : BasicTeaRecipeCreator
    {
        /// <summary>
        /// With a bloom WaterRatio of 10, a 500 recipe gets 75 for bloom and 212.5 each for
        /// turbulence and development, and each of those pulses lasts 212.5 / 8 / 6, about 4.43.
        /// Development has no WaterRatio because the base class gives it the remainder.
        /// </summary>
        protected override void SetRecipeValues(BasicRecipeModel basicRecipeDefinition, double temperature)
        {
            basicRecipeDefinition.Bloom.WaterRatio = 10;
            basicRecipeDefinition.Bloom.Flow = 8;
            basicRecipeDefinition.Bloom.Temperature = temperature;
            basicRecipeDefinition.Bloom.PulseDelay = 0;
            basicRecipeDefinition.Bloom.NumberOfPulses = 1;
            basicRecipeDefinition.Bloom.PhaseDelay = 20;

            basicRecipeDefinition.Turbulence.WaterRatio = 0.50;
            basicRecipeDefinition.Turbulence.Flow = 8;
            basicRecipeDefinition.Turbulence.Temperature = temperature;
            basicRecipeDefinition.Turbulence.PulseDelay = 6;
            basicRecipeDefinition.Turbulence.NumberOfPulses = 6;
            basicRecipeDefinition.Turbulence.PhaseDelay = 6;

            basicRecipeDefinition.Development.Flow = 8;
            basicRecipeDefinition.Development.Temperature = temperature;
            basicRecipeDefinition.Development.PulseDelay = 6;
            basicRecipeDefinition.Development.NumberOfPulses = 6;
        }
    }
}
