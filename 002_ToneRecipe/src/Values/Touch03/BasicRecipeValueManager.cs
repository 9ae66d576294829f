/*
 * Provides basic recipe defaults, bounds and step sizes for this device family in whichever units
 * UnitManager currently selects. Each public property calls a private getter that reads
 * UnitManager.Instance on every access and picks the metric or imperial constant. The results
 * therefore change as soon as the unit is switched, with no event from this class. It uses the
 * same property names as BasicRecipeValueManagerBase but does not derive from it, so callers must
 * hold this concrete type. Any unit outside the two known values throws NotImplementedException.
 */
using Tone.Recipe.Units;

namespace Tone.Recipe.Values.Touch03
{
    public class BasicRecipeValueManager
    {
        public double DefaultVolume => GetDefaultRecipeVolume();

        public double MaxVolume => GetMaxRecipeVolume();

        public double MinVolume => GetMinRecipeVolume();

        public double VolumeSteps => GetVolumeStep();

        public double DefaulteTemperature => GetDefaultRecipeTemperature();

        public double MaxTemperature => GetMaxRecipeTemperature();

        public double MinTemperature => GetMinRecipeTemperature();

        public double TemperatureSteps => GetTemperatureSteps();

        private readonly double defaultRecipeVolumeInMl = 400;

        /// <summary>
        /// 12 oz is about 355 ml, a whole-ounce default rather than a conversion of 400 ml, which
        /// would be 13.53 oz.
        /// </summary>
        private readonly double defaultRecipeVolumeInOz = 12;

        private readonly double maxRecipeVolumeInMl = 2000;

        private readonly double minRecipeVolumeInMl = 100;

        /// <summary>
        /// 2000 / 29.5735 = 67.628, which rounds to 67.63.
        /// </summary>
        private readonly double maxRecipeVolumeInOz = 67.63;

        /// <summary>
        /// 100 / 29.5735 = 3.381, which rounds to 3.38.
        /// </summary>
        private readonly double minRecipeVolumeInOz = 3.38;

        private readonly double volumeStepsInMl = 10;

        /// <summary>
        /// A 0.5 oz step is about 14.8 ml, compared with the 10 ml metric step.
        /// </summary>
        private readonly double volumeStepsInOz = 0.5;

        private readonly double defaultRecipeTemperatureInCelcius = 85;

        /// <summary>
        /// 85 °C converts exactly: 85 * 9 / 5 + 32 = 185.
        /// </summary>
        private readonly double defaultRecipeTemperatureInFahrenheit = 185;

        private readonly double maxRecipeTemperatureInCelcius = 99;

        private readonly double maxRecipeTemperatureInFahrenheit = 202;

        private readonly double minRecipeTemperatureInCelcius = 70;

        /// <summary>
        /// 70 °C converts exactly to 158 °F.
        /// </summary>
        private readonly double minRecipeTemperatureInFahrenheit = 158;

        private readonly double temperatureStepsInCelcius = 1;

        /// <summary>
        /// A 2 °F step is about 1.1 °C.
        /// </summary>
        private readonly double temperatureStepsInFahrenheit = 2;

        /// <summary>
        /// Looks the unit up again on each call, so no value is cached between reads.
        /// </summary>
        private double GetDefaultRecipeVolume()
        {
            return UnitManager.Instance.VolumeUnit switch
            {
                VolumeUnits.gram => defaultRecipeVolumeInMl,
                VolumeUnits.unze => defaultRecipeVolumeInOz,
                _ => throw new System.NotImplementedException(),
            };
        }

        private double GetMaxRecipeVolume()
        {
            return UnitManager.Instance.VolumeUnit switch
            {
                VolumeUnits.gram => maxRecipeVolumeInMl,
                VolumeUnits.unze => maxRecipeVolumeInOz,
                _ => throw new System.NotImplementedException(),
            };
        }

        private double GetMinRecipeVolume()
        {
            return UnitManager.Instance.VolumeUnit switch
            {
                VolumeUnits.gram => minRecipeVolumeInMl,
                VolumeUnits.unze => minRecipeVolumeInOz,
                _ => throw new System.NotImplementedException(),
            };
        }

        private double GetVolumeStep()
        {
            return UnitManager.Instance.VolumeUnit switch
            {
                VolumeUnits.gram => volumeStepsInMl,
                VolumeUnits.unze => volumeStepsInOz,
                _ => throw new System.NotImplementedException(),
            };
        }

        private double GetDefaultRecipeTemperature()
        {
            return UnitManager.Instance.TemperatureUnit switch
            {
                TemperatureUnits.celcius => defaultRecipeTemperatureInCelcius,
                TemperatureUnits.fahrenheit => defaultRecipeTemperatureInFahrenheit,
                _ => throw new System.NotImplementedException(),
            };
        }

        private double GetMaxRecipeTemperature()
        {
            // Same selection as the switch expressions, written as a switch statement.
            switch (UnitManager.Instance.TemperatureUnit)
            {
                case TemperatureUnits.celcius:
                    return maxRecipeTemperatureInCelcius;

                case TemperatureUnits.fahrenheit:
                    return maxRecipeTemperatureInFahrenheit;

                default:
                    throw new System.NotImplementedException();
            }
        }

        private double GetMinRecipeTemperature()
        {
            switch (UnitManager.Instance.TemperatureUnit)
            {
                case TemperatureUnits.celcius:
                    return minRecipeTemperatureInCelcius;

                case TemperatureUnits.fahrenheit:
                    return minRecipeTemperatureInFahrenheit;

                default:
                    throw new System.NotImplementedException();
            }
        }

        private double GetTemperatureSteps()
        {
            return UnitManager.Instance.TemperatureUnit switch
            {
                TemperatureUnits.celcius => temperatureStepsInCelcius,
                TemperatureUnits.fahrenheit => temperatureStepsInFahrenheit,
                _ => throw new System.NotImplementedException(),
            };
        }
    }
}
