/*
 * Builds a Touch04DataPoint from double inputs and narrows each to float. Time is rounded to five
 * decimals, flow passes through unchanged, and temperature is shifted from Celsius to kelvin.
 */
namespace Tone.Recipe.Models.Touch04
{
    public class Touch04DataPointCreator
    {
        public static Touch04DataPoint CreateDataPoint(double time, double flow, double temperature, RecipePhases phase)
        {
            
            return new Touch04DataPoint(GetMaschineTime(time),
                                       GetMaschineFlow(flow),
                                       GetMaschineTemperature(temperature),
                                       phase);
        }

        private static float GetMaschineTime(double time)
        {
            return (float)Math.Round(time,5);
        }

        private static float GetMaschineFlow(double flow)
        {
            return (float)flow;
        }

        private static float GetMaschineTemperature(double temperature)
        {
            // Touch 04 Machine meassures temperatures in K
            if (temperature != 0)
            {
                // Zero stays zero rather than becoming 273.15, so pause steps keep a zero
                // temperature; 93 becomes 366.15f.
                return (float)(temperature + 273.15);
            }
            else
            {
                return 0;
            }
        }
    }
}
