/*
 * Converts temperatures between Celsius and Kelvin with the fixed 273.15 offset, e.g. 20 °C gives
 * 293.15 K and back.
 */
namespace Tone.UI.MAUI.Services.Converter
{
    public class TemperatureConverter
    {
        public static double ConvertCelsiusToKelvin(double temperatureInCelsius)
        {
            return temperatureInCelsius + 273.15;
        }

        public static double ConvertKelvinToCelsius(double temperatureInKelvin)
        {
            return temperatureInKelvin - 273.15;
        }
    }
}
