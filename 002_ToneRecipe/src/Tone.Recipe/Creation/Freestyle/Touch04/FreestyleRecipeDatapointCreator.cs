/*
 * Turns each freestyle Touch04 pulse into one or two data points, in pulse order: a pause when
 * Delay is non-zero, then a pour lasting volume / flow. Both points of a pulse share one phase
 * tag: none for brewing pulses and water otherwise.
 */
using System.Collections.Generic;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Freestyle.Touch04
{
    public class FreestyleRecipeDatapointCreator
    {
        private List<Touch04DataPoint> dataPoints;

        public Touch04DataPoint[] CreateDatapoints(FreestyleRecipeInputModel input)
        {
            // A new list is made on every call, so earlier results never leak into the next array.
            dataPoints = new List<Touch04DataPoint>();

            AddDatapoints(input);

            return dataPoints.ToArray();
        }

        private void AddDatapoints(FreestyleRecipeInputModel input)
        {
            // Example: a brewing pulse of 150 at flow 10 with delay 30 gives a pause of 30 and
            // then a pour of 15, both tagged none. The same pulse with IsBrewing false gives the
            // same two points tagged water.
            foreach (var pulse in input.FreestylePulseInputs)
            {
                //if pulse delay exists
                if (pulse.Delay != 0 && pulse.IsBrewing)
                    dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(
                        pulse.Delay,
                        0,
                        0,
                        RecipePhases.none
                    ));

                else if (pulse.Delay != 0 && !pulse.IsBrewing)
                    dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(
                        pulse.Delay,
                        0,
                        0,
                        RecipePhases.water
                    ));

                //add the datapoint of actual pulse
                if (pulse.IsBrewing)
                    dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(
                        pulse.Volume / pulse.Flow,
                        pulse.Flow,
                        pulse.Temperature,
                        RecipePhases.none
                    ));

                else
                    dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(
                        pulse.Volume / pulse.Flow,
                        pulse.Flow,
                        pulse.Temperature,
                        RecipePhases.water
                    ));
            }
        }
    }
}
