using Tone.Recipe.Units;

namespace Tone.UI.MAUI.Services.Water
{
    public class DefaultWaterRecipeNameService
    {
        public static string GetDefaultName(double volume, double temperature)
        {
            var name = "Water";

            if (UnitManager.Instance.VolumeUnit == VolumeUnits.gramm)
            {
                name += $" {volume}g";
            }
            else
            {
                var ouncePerVolumeValue = UnitValueConverter.ConvertVolumeValue(volume, VolumeUnits.ounces);
                name += $" {ouncePerVolumeValue}oz";
            }

            if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.celsius)
            {
                name += $" {temperature}";
            }
            else
            {
                var fahrenheitTemperatureValue = UnitValueConverter.ConvertTemperatueValue(temperature, TemperatureUnits.fahrenheit);
                name += $" {fahrenheitTemperatureValue}";
            }

            return name.Replace(".", "_");
        }
    }
}
