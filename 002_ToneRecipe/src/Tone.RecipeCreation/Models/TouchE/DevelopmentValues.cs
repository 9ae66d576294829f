/*
 * Immutable pressure, flow, transition time and temperature for the development stage of a TouchE
 * recipe. The constructor's argument order differs from that of TurbulenceValues, so callers must
 * match it.
 */
namespace Tone.Recipe.Models.TouchE
{
    public class DevelopmentValues
    {
        public double Pressure { get; private set; }
        public double Flow { get; private set; }
        public double TransitionTime { get; private set; }
        public double Temperature { get; private set; }

        public DevelopmentValues(double pressure, double flow, double transitionTime, double temperature)
        {
            Pressure = pressure;
            Flow = flow;
            TransitionTime = transitionTime;
            Temperature = temperature;
        }
    }
}
