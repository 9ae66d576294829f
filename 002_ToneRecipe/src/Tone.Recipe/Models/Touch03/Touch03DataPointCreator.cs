/*
 * Converts plain values into the integer-scaled values a Touch03 data point stores. Time is
 * multiplied by ten and rounded to five decimals, flow is multiplied by ten and truncated, and
 * temperature gets 273 added unless it is zero. Callers go through CreateDataPoint, and the data
 * point class only carries the results.
 */
namespace Tone.Recipe.Models.Touch03
{
    public class Touch03DataPointCreator
    {
        public static Touch03DataPoint CreateDataPoint(double time, double flow, double temperature, string phase)
        {

            return new Touch03DataPoint(GetMaschineTime(time),
                                       GetMaschineFlow(flow),
                                       GetMaschineTemperature(temperature),
                                       phase);
        }

        private static double GetMaschineTime(double time)
        {
            return (Math.Round(time * 10, 5));
        }

        private static int GetMaschineFlow(double flow)
        {
            // The int cast truncates toward zero, so 1.25 becomes 12.5 and then 12; any part below
            // a tenth is lost.
            return (int)(flow * 10);
        }

        private static int GetMaschineTemperature(double temperature)
        {
            // Touch 03 Machine meassures temperatures in K
            if (temperature != 0)
            {
                // Zero is kept as zero, which the Touch03 load services read as a pause step. Any
                // other value is shifted and truncated, so 92.6 becomes (int)365.6 = 365.
                return (int)(temperature + 273);
            }
            else
            {
                return 0;
            }
        }
    }



    public class Touch03DataPoint
    {
        public double TimeIn100ms { get; set; }
        public int FlowIn100msPerS { get; set; }
        public int TemperatureInK { get; set; }
        public string Phase { get; set; }

        public Touch03DataPoint(double timeIn100ms, int flowIn100msPerS, int temperatureInK, string phase)
        {
            TimeIn100ms = timeIn100ms;
            FlowIn100msPerS = flowIn100msPerS;
            TemperatureInK = temperatureInK;
            Phase = phase;
        }
    }
}
