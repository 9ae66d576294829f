/*
 * Converts each freestyle pulse into Touch03 data points in pulse order: a pause if its delay is
 * non-zero, then a pour lasting volume / flow. For example, 200 at flow 10 lasts 20.
 */
using System.Collections.Generic;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Creation.Freestyle.Touch03
{
    public class FreestyleRecipeDatapointCreator
    {
        private List<Touch03DataPoint> dataPoints;

        public Touch03DataPoint[] CreateDatapoints(FreestyleRecipeInputModel input)
        {
            // A new list is made on every call, so points from an earlier call never carry over.
            dataPoints = new List<Touch03DataPoint>();

            AddDatapoints(input);

            return dataPoints.ToArray();
        }

        private void AddDatapoints(FreestyleRecipeInputModel input)
        {
            foreach (var pulse in input.FreestylePulseInputs)
            {
                if (pulse.Delay != 0)
                    dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(pulse.Delay, 0, 0, ""));

                dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(pulse.Volume / pulse.Flow, pulse.Flow, pulse.Temperature, ""));
            }
        }
    }
}
