/*
 * Builds a default water recipe name from a volume and a temperature in the current units, then
 * replaces every '.' with '_'. In grams the volume gets a "g" suffix; otherwise it is converted to
 * VolumeUnits.unze and gets an "oz" suffix. The temperature has no unit suffix.
 */
using Tone.Recipe.Units;

namespace Tone.UI.MAUI.Services.Water
{
    public class DefaultWaterRecipeNameService
    {
        public static string GetDefaultName(double volume, double temperature)
        {
            var name = "Water";

            if (UnitManager.Instance.VolumeUnit == VolumeUnits.gram)
            {
                name += $" {volume}g";
            }
            else
            {
                var ouncePerVolumeValue = UnitValueConverter.ConvertVolumeValue(volume, VolumeUnits.unze);
                name += $" {ouncePerVolumeValue}oz";
            }

            if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.celcius)
            {
                name += $" {temperature}";
            }
            else
            {
                var fahrenheitTemperatureValue = UnitValueConverter.ConvertTemperatueValue(temperature, TemperatureUnits.fahrenheit);
                name += $" {fahrenheitTemperatureValue}";
            }

            // E.g. grams and Celsius with 250 and 93.5 give "Water 250g 93_5". Commas are not
            // replaced.
            return name.Replace(".", "_");
        }
    }
}
