/*
 * Rebuilds the advanced-editor input model from a stored Touch03 recipe by scanning the data
 * points once for each value of each phase. Each phase is selected by the string "bloom",
 * "turbulence" or "extraction" and is reduced to volume, temperature, flow, pulse count, pulse
 * delay and phase delay. Steps with nonzero temperature and flow count as brew pulses, and steps
 * where both are zero count as pauses. Within a phase the first pause gives the phase delay and
 * the second gives the pulse delay. A phase with no volume or no brew pulses makes loading throw.
 */
using Tone.Recipe.Creation.Advanced.Touch03;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Services.Touch03
{
    public class AdvancedRecipeLoadService
    {
        public static AdvancedRecipeInputModel LoadRecipeInput(Touch03Recipe recipe)
        {

            // The category is passed empty, because a Touch03 recipe holds no category.
            return new AdvancedRecipeInputModel(recipe.Name,
                                                recipe.RecipeType,
                                                "",
                                                recipe.VolumeInMl,
                                                recipe.BeverageType,
                                                GetPhaseInput("bloom", recipe.DataPoints),
                                                GetPhaseInput("turbulence", recipe.DataPoints),
                                                GetPhaseInput("extraction", recipe.DataPoints));
        }

        private static AdvancedRecipePhaseInputModel GetPhaseInput(string phase, Touch03DataPoint[] datapoints)
        {
            return new AdvancedRecipePhaseInputModel(
                GetVolume(phase, datapoints),
                GetTemperature(phase, datapoints),
                GetFlow(phase, datapoints),
                GetPulses(phase, datapoints),
                GetPulseDelay(phase, datapoints),
                GetPhaseDelay(phase, datapoints));
        }

        private static double GetVolume(string phase, Touch03DataPoint[] datapoints)
        {
            double volume = 0;
            foreach(Touch03DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase)
                {
                    // Time and flow are both stored times ten, so dividing by 100 gives ml: 300
                    // (30 s) at 45 (4.5 ml/s) adds 135 ml. Every step of the phase is summed, and
                    // pauses add nothing because their flow is zero.
                    volume += (datapoint.TimeIn100ms * datapoint.FlowIn100msPerS) / 100d;
                }
            }

            // The check is for exact zero, so a phase missing from the array, or one holding only
            // pauses, throws instead of loading a zero volume.
            if (volume == 0)
            {
                throw new Exception("Volume value could not be loaded from recipe");
            }
            return Math.Round(volume, 0);
        }

        private static double GetTemperature(string phase, Touch03DataPoint[] datapoints)
        {
            foreach (Touch03DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK != 0 && datapoint.FlowIn100msPerS != 0)
                {
                    // Only the first brew step is used. A stored 365 K gives 92, in whole degrees,
                    // because the stored value is an int.
                    return datapoint.TemperatureInK - 273;
                }
            }
            throw new Exception("Temperature value could not be loaded from recipe");
        }

        private static double GetFlow(string phase, Touch03DataPoint[] datapoints)
        {
            foreach (Touch03DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK != 0 && datapoint.FlowIn100msPerS != 0)
                {
                    // Undoes the factor of ten, so 45 becomes 4.5 ml/s; later brew steps of the
                    // phase are not read.
                    return datapoint.FlowIn100msPerS / 10d;
                }
            }
            throw new Exception("Flow value could not be loaded from recipe");
        }

        private static int GetPulses(string phase, Touch03DataPoint[] datapoints)
        {
            int numberOfPulses = 0;
            foreach (Touch03DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK != 0 && datapoint.FlowIn100msPerS != 0)
                {
                    // Each brew step counts as one pulse, and pause steps between them are not
                    // counted.
                    numberOfPulses++;
                }
            }
            if (numberOfPulses == 0) 
            {
                throw new Exception("Number of pulses could not be loaded from recipe");
            }
            return numberOfPulses;
        }

        private static double GetPulseDelay(string phase, Touch03DataPoint[] datapoints)
        {
            bool first = true;
            foreach (Touch03DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK == 0 && datapoint.FlowIn100msPerS == 0)
                {
                    // The first pause is skipped because GetPhaseDelay reports it; the second is
                    // the delay between pulses, so a stored 150 gives 15 s.
                    if (!first)
                    {
                        return datapoint.TimeIn100ms / 10d;
                    }
                    first = false;
                }
            }
            // A phase with fewer than two pauses yields a pulse delay of zero rather than an
            // error.
            return 0;
        }

        private static double GetPhaseDelay(string phase, Touch03DataPoint[] datapoints)
        {
            foreach (Touch03DataPoint datapoint in datapoints)
            {
                if (datapoint.Phase == phase && datapoint.TemperatureInK == 0 && datapoint.FlowIn100msPerS == 0)
                {
                    // This is the first pause of the phase in array order, so the order of the
                    // steps decides which delay is which.
                    return datapoint.TimeIn100ms / 10d;
                }
            }
            return 0;
        }


    }
}
