/*
 * Rebuilds the freestyle-editor input model from a stored Touch03 recipe. The data points are read
 * as alternating brew and pause steps, starting with a brew step. Each brew step becomes one pulse
 * whose delay is the pause just before it, and the first pulse has no delay.
 */
using Tone.Recipe.Creation.Freestyle.Touch03;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Services.Touch03
{
    public class FreestyleRecipeLoadService
    {
        public static FreestyleRecipeInputModel LoadRecipeInput(Touch03Recipe recipe)
        {
            return new FreestyleRecipeInputModel(recipe.Name,
                                                recipe.RecipeType,
                                                "",
                                                recipe.VolumeInMl,
                                                recipe.BeverageType,
                                                GetPulses(recipe.DataPoints));
        }

        private static FreestylePulseInputModel[] GetPulses(Touch03DataPoint[] datapoints)
        {
            // Note that DTX Touch pulses and GULP pulses differ!
            // DTX Touch consists of 1 pause pulse and 4 brew pulses (berlin/pour over)
            // GULP consists of 4 combined brew/pause pulses (combined), the last one being a pause pulse
            FreestylePulseInputModel[] pulses = new FreestylePulseInputModel[datapoints.Length / 2 + 1];
            // An empty array throws here at index 0.
            pulses[0] = new FreestylePulseInputModel(GetVolume(datapoints[0]), GetTemperature(datapoints[0]), GetFlow(datapoints[0]), 0.0);
            for (int i = 1; i < pulses.Length; i++)
            {
                pulses[i] = new FreestylePulseInputModel(GetVolume(datapoints[i * 2]),
                                                         GetTemperature(datapoints[i*2]),
                                                         GetFlow(datapoints[i * 2]),
                                                         GetDelay(datapoints[(i * 2) - 1]));
            }
            return pulses;
        }

        private static double GetVolume(Touch03DataPoint datapoint)
        {
            // Both factors are stored times ten, so dividing by 100 gives ml, rounded to whole ml:
            // 300 at 45 gives 135.
            return Math.Round(datapoint.TimeIn100ms * datapoint.FlowIn100msPerS / 100d);
        }

        private static double GetTemperature(Touch03DataPoint datapoint)
        {
            // Subtracting 273 from the integer kelvin value gives whole degrees.
            return datapoint.TemperatureInK - 273;
        }

        private static double GetFlow(Touch03DataPoint datapoint)
        {
            return datapoint.FlowIn100msPerS / 10d;
        }

        private static double GetDelay(Touch03DataPoint datapoint)
        {
            return datapoint.TimeIn100ms / 10d;
        }
    }
}
