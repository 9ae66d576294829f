/*
 * Rebuilds the Touch04 freestyle-editor input model from a stored recipe by turning the data
 * points into pulses in order. Steps whose volume rounds to zero are treated as pauses and
 * dropped. Each remaining step becomes a pulse whose delay is the length of the pause directly
 * before it. Steps in the water phase become pulses marked as not brewing.
 */
using Tone.Recipe.Creation.Freestyle.Touch04;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Services.Touch04
{
    public class FreestyleRecipeLoadService
    {
        public static FreestyleRecipeInputModel LoadRecipeInput(Touch04Recipe recipe)
        {
            return new FreestyleRecipeInputModel(recipe.Name,
                                                recipe.RecipeType,
                                                "",
                                                recipe.GroundCoffee,
                                                recipe.VolumeInMl,
                                                recipe.AdditionalDripTimeInS,
                                                GetPulses(recipe.DataPoints));
        }

        private static FreestylePulseInputModel[] GetPulses(Touch04DataPoint[] datapoints)
        {
            List<FreestylePulseInputModel> pulses = new List<FreestylePulseInputModel>();
            // The first point always becomes a pulse with zero delay, even when it is a pause; an
            // empty array throws here.
            pulses.Add(new FreestylePulseInputModel(GetBrewing(datapoints[0]), GetVolume(datapoints[0]), GetTemperature(datapoints[0]), GetFlow(datapoints[0]), 0.0));
            for (int i = 1; i < datapoints.Length; i++)
            {
                if (IsPausePulse(datapoints[i]))
                {
                    continue;
                }

                // Only the single step just before is read, so when two pauses come in a row only
                // the later one's time counts. For example, brew, a 20 s pause, then brew gives
                // pulses with delays 0 and 20.
                if (IsPausePulse(datapoints[i-1]))
                {
                    pulses.Add(new FreestylePulseInputModel(GetBrewing(datapoints[i]),
                                                            GetVolume(datapoints[i]),
                                                            GetTemperature(datapoints[i]),
                                                            GetFlow(datapoints[i]),
                                                            GetDelay(datapoints[i - 1])));
                }
                else
                {
                    // Brew steps that follow each other directly get no delay.
                    pulses.Add(new FreestylePulseInputModel(GetBrewing(datapoints[i]),
                                                            GetVolume(datapoints[i]),
                                                            GetTemperature(datapoints[i]),
                                                            GetFlow(datapoints[i]),
                                                            0.0));
                }
            }
            return pulses.ToArray();
        }

        private static bool GetBrewing(Touch04DataPoint datapoint)
        {
            if (datapoint.Phase == RecipePhases.water)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private static double GetVolume(Touch04DataPoint datapoint)
        {
            return Math.Round(datapoint.TimeInS * datapoint.FlowInMlPerS);
        }

        private static double GetTemperature(Touch04DataPoint datapoint)
        {
            return Math.Round(datapoint.TemperatureInK - 273.15, 2);
        }

        private static double GetFlow(Touch04DataPoint datapoint)
        {
            return datapoint.FlowInMlPerS;
        }

        private static double GetDelay(Touch04DataPoint datapoint)
        {
            return datapoint.TimeInS;
        }

        private static bool IsPausePulse(Touch04DataPoint datapoint)
        {
            // The rounded volume is used, so a step under 0.5 ml also counts as a pause; 0.1 s at
            // 4 ml/s gives 0.4, which rounds to 0.
            if (GetVolume(datapoint) == 0)
            {
                return true;
            }
            return false;
        }
    }
}
