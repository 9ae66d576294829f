/*
 * Converts a number into the requested unit, assuming it is currently in the other unit of the
 * pair. Volume uses a fixed factor, and temperature uses the Celsius–Fahrenheit formula.
 */
using System;

namespace Tone.Recipe.Units
{
    public class UnitValueConverter
    {
        public static double ConvertVolumeValue(double value, VolumeUnits unitToConvertTo)
        {
            if (unitToConvertTo == VolumeUnits.unze)
            {
                // Ounces keep two decimals: 400 / 29.5735 = 13.5257, which rounds to 13.53.
                return Math.Round(value / volumeConvertValue, 2);
            }
            else
            {
                // Whole millilitres: 13.53 * 29.5735 = 400.13, which rounds to 400.
                return Math.Round(value * volumeConvertValue, 0);
            }
        }

        public static double ConvertTemperatueValue(double value, TemperatureUnits unitToConvertTo)
        {
            if (unitToConvertTo == TemperatureUnits.fahrenheit)
            {
                // 85 °C gives 85 * 9 / 5 + 32 = 185.
                return Math.Round(((value * 9.0) / 5.0) + 32.0, 0);
            }
            else
            {
                // Any target other than fahrenheit is treated as Celsius: 202 °F gives 170 * 5 / 9
                // = 94.44, which rounds to 94.
                return Math.Round((value - 32.0) * 5.0 / 9.0, 0);
            }
        }

        private static readonly double volumeConvertValue = 29.5735296875;
    }
}
