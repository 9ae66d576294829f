/*
 * Turns volume and temperature unit enum values into short display symbols: "g" or "oz", and "°C"
 * or "°F".
 */
namespace Tone.Recipe.Units
{
    public class UnitConverter
    {
        public static string ToString(VolumeUnits unit)
        {
            var valueString = unit switch
            {
                VolumeUnits.gram => "g",
                VolumeUnits.unze => "oz",
                _ => throw new System.NotImplementedException(),
            };
            return valueString;
        }

        public static string ToString(TemperatureUnits unit)
        {
            var valueString = unit switch
            {
                TemperatureUnits.celcius => "°C",
                TemperatureUnits.fahrenheit => "°F",
                _ => throw new System.NotImplementedException(),
            };
            return valueString;
        }
    }
}
