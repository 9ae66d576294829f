/*
 * Rebuilds the Touch04 advanced-editor input model from a stored recipe. The recipe-level settings
 * (ground coffee, volume, extra drip time, dilution and bypass) are copied straight across. The
 * bloom, turbulence and development phases are each reduced from the data points to volume,
 * temperature, flow, pulse count, pulse delay and phase delay. Brew steps are those with nonzero
 * temperature and flow, and pauses are those where both are zero. A phase without volume or
 * without brew steps makes loading throw.
 */
using Tone.Recipe.Creation.Advanced.Touch04;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Services.Touch04
{
    public class AdvancedRecipeLoadService
    {
        public static AdvancedRecipeInputModel LoadRecipeInput(Touch04Recipe recipe)
        {
            // The category is passed empty. The dilution and bypass temperatures go through
            // unconverted, unlike the phase temperatures below.
            return new AdvancedRecipeInputModel(recipe.Name,
                                                recipe.RecipeType,
                                                "",
                                                recipe.GroundCoffee,
                                                recipe.VolumeInMl,
                                                recipe.AdditionalDripTimeInS,
                                                recipe.DilutionVolumeInMl,
                                                recipe.DilutionMode,
                                                recipe.DilutionTemperatureInK,
                                                recipe.BypassVolumeInMl,
                                                recipe.BypassMode,
                                                recipe.BypassTemperatureInK,
                                                GetPhaseInput(RecipePhases.bloom, recipe.DataPoints),
                                                GetPhaseInput(RecipePhases.turbulence, recipe.DataPoints),
                                                GetPhaseInput(RecipePhases.development, recipe.DataPoints));
        }

        private static AdvancedRecipePhaseInputModel GetPhaseInput(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            return new AdvancedRecipePhaseInputModel(
                GetVolume(phase, datapoints),
                GetTemperature(phase, datapoints),
                GetFlow(phase, datapoints),
                GetPulses(phase, datapoints),
                GetPulseDelay(phase, datapoints),
                GetPhaseDelay(phase, datapoints));
        }

        private static double GetVolume(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            double volume = 0;
            foreach (Touch04DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase)
                {
                    // The units are already seconds and ml/s, so their product is ml: 30 s at 4.5
                    // ml/s adds 135. Float multiplication can leave a tiny remainder, which the
                    // final rounding to whole ml absorbs.
                    volume += (datapoint.TimeInS * datapoint.FlowInMlPerS);
                }
            }

            // The check is for exact zero, so a phase absent from the array, or one made only of
            // pauses, throws.
            if (volume == 0)
            {
                throw new Exception("Volume value could not be loaded from recipe");
            }
            return Math.Round(volume, 0);
        }

        private static double GetTemperature(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            foreach (Touch04DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK != 0 && datapoint.FlowInMlPerS != 0)
                {
                    // The first brew step sets the temperature; 366.15 K gives 93. Rounding to two
                    // decimals drops the float noise left by the kelvin shift.
                    return Math.Round(datapoint.TemperatureInK - 273.15, 2);
                }
            }
            throw new Exception("Temperature value could not be loaded from recipe");
        }

        private static double GetFlow(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            foreach (Touch04DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK != 0 && datapoint.FlowInMlPerS != 0)
                {
                    // The flow of the first brew step is returned as is, and later brew steps of
                    // the phase are not read.
                    return datapoint.FlowInMlPerS;
                }
            }
            throw new Exception("Flow value could not be loaded from recipe");
        }

        private static int GetPulses(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            int numberOfPulses = 0;
            foreach (Touch04DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK != 0 && datapoint.FlowInMlPerS != 0)
                {
                    // One pulse is counted for each brew step of the phase.
                    numberOfPulses++;
                }
            }
            if (numberOfPulses == 0) 
            {
                throw new Exception("Number of pulses could not be loaded from recipe");
            }
            return numberOfPulses;
        }

        private static double GetPulseDelay(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            bool first = true;
            foreach (Touch04DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK == 0 && datapoint.FlowInMlPerS == 0)
                {
                    // The first pause is skipped because GetPhaseDelay reports it, and the second
                    // is returned; fewer than two pauses give 0.
                    if (!first)
                    {
                        return datapoint.TimeInS;
                    }
                    first = false;
                }
            }
            return 0;
        }

        private static double GetPhaseDelay(RecipePhases phase, Touch04DataPoint[] datapoints)
        {
            foreach (Touch04DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK == 0 && datapoint.FlowInMlPerS == 0)
                {
                    // The first pause of the phase, in array order, is the phase delay; a phase
                    // with no pause gives 0.
                    return datapoint.TimeInS;
                }
            }
            return 0;
        }


    }
}
