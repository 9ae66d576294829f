/*
 * Immutable set of flow, pressure and temperature for the preinfusion stage of a TouchE recipe,
 * created by the TouchERecipe constructor.
 */
namespace Tone.Recipe.Models.TouchE
{
    public class PreinfusionValues
    {
        public double Flow { get; private set; }
        public double Pressure { get; private set; }
        public double Temperature { get; private set; }

        public PreinfusionValues(double flow, double pressure, double temperature)
        {
            Flow = flow;
            Pressure = pressure;
            Temperature = temperature;
        }
    }
}
