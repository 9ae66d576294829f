/*
 * Flattens a basic recipe's bloom, turbulence and development phases into one array of Touch04
 * data points. Pours (pulse duration, flow, temperature) alternate with pauses (a delay with zero
 * flow and temperature). Bloom and turbulence each give N pours, N − 1 pulse delays and one
 * closing phase delay, while development gives N pours and N − 1 pulse delays with nothing after.
 * The array is sized up front, and one index i runs through all three phases in order.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Basic.Touch04
{
    public class BasicRecipeConverter
    {
        public Touch04DataPoint[] GetRecipeData(BasicRecipeModel basic)
        {
            int i = 0;

            // Two slots per bloom or turbulence pulse cover a pour plus a pause, the last pause
            // being the phase delay; development drops its final pause. Example: 1, 5 and 1 pulses
            // give 2 + 10 + 1 = 13 points. Each phase needs at least one pulse for these counts to
            // match the writes below.
            int bloomPulses = basic.Bloom.NumberOfPulses * 2;
            int turbulencePulses = basic.Turbulence.NumberOfPulses * 2;
            int developmentPulses = basic.Development.NumberOfPulses * 2 - 1;

            Touch04DataPoint[] dataPoints = new Touch04DataPoint[bloomPulses + turbulencePulses + developmentPulses];

            // Stops one slot short so the phase delay can fill the last one; even j are pours and
            // odd j are pulse delays.
            for (int j = 0; j < bloomPulses - 1; j++)
            {
                if (j % 2 == 0)
                    dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Bloom.PulseDuration, basic.Bloom.Flow, basic.Bloom.Temperature, RecipePhases.bloom);

                else
                    dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Bloom.PulseDelay, 0, 0, RecipePhases.bloom);
            }

            dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Bloom.PhaseDelay, 0, 0, RecipePhases.bloom);

            for (int j = 0; j < turbulencePulses - 1; j++)
            {
                if (j % 2 == 0)
                    dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Turbulence.PulseDuration, basic.Turbulence.Flow, basic.Turbulence.Temperature, RecipePhases.turbulence);

                else
                    dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Turbulence.PulseDelay, 0, 0, RecipePhases.turbulence);
            }

            dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Turbulence.PhaseDelay, 0, 0, RecipePhases.turbulence);

            for (int j = 0; j < developmentPulses; j++)
            {
                if (j % 2 == 0)
                    dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Development.PulseDuration, basic.Development.Flow, basic.Development.Temperature, RecipePhases.development);

                else
                    dataPoints[i++] = Touch04DataPointCreator.CreateDataPoint(basic.Development.PulseDelay, 0, 0, RecipePhases.development);
            }

            return dataPoints;
        }
    }
}
