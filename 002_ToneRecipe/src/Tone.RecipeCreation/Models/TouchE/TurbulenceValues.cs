/*
 * Immutable pressure, transition time, phase time and temperature for the turbulence stage of a
 * TouchE recipe. The TouchERecipe constructor sets them once, and the TouchE advanced load service
 * reads them back.
 */
namespace Tone.Recipe.Models.TouchE
{
    public class TurbulenceValues
    {
        public double Pressure { get; private set; }
        public double TransitionTime { get; private set; }
        public double PhaseTime { get; private set; }
        public double Temperature { get; private set; }

        public TurbulenceValues(double pressure, double transitionTime, double phaseTime, double temperature)
        {
            Pressure = pressure;
            TransitionTime = transitionTime;
            PhaseTime = phaseTime;
            Temperature = temperature;
        }
    }
}
