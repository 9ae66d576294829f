/*
 * Provides basic recipe defaults, bounds and step sizes for this device family. It derives from
 * BasicRecipeValueManagerBase and adds ground coffee, additional water and drip time limits.
 * Recipe volume and temperature, the additional-water maximum volume and the additional-water
 * temperature bounds are chosen from the current UnitManager unit on every read. Ground coffee,
 * percentages, flow, drip time and the additional-water minimum volume are fixed constants. Every
 * unit-dependent getter throws NotImplementedException for a unit outside the two known values.
 */
using Tone.Recipe.Units;

namespace Tone.Recipe.Values.Touch04
{
    public class BasicRecipeValueManager : BasicRecipeValueManagerBase
    {
        /// <summary>
        /// Overrides the base property, so code holding a BasicRecipeValueManagerBase gets these
        /// unit-aware values.
        /// </summary>
        public override double DefaultVolume => GetDefaultRecipeVolume();

        public override double MaxVolume => GetMaxRecipeVolume();

        public override double MinVolume => GetMinRecipeVolume();

        public override double VolumeSteps => GetVolumeStep();

        public override double DefaulteTemperature => GetDefaultRecipeTemperature();

        public override double MaxTemperature => GetMaxRecipeTemperature();

        public override double MinTemperature => GetMinRecipeTemperature();

        public override double TemperatureSteps => GetTemperatureSteps();

        /// <summary>
        /// Fixed values that do not follow the volume unit.
        /// </summary>
        public double DefaultGroundCoffee => defaultGroundCoffee;

        public double MaxGroundCoffee => maxGroundCoffee;

        public double MinGroundCoffee => minGroundCoffee;

        /// <summary>
        /// The only additional-water volume that depends on the unit; the minimum stays fixed.
        /// </summary>
        public double MaxAdditionalWaterVolume => GetMaxAdditionalWaterVolume();

        /// <summary>
        /// Backed by a field with no initializer, so it returns 0 in either unit.
        /// </summary>
        public double MinAdditionalWaterVolume => minAdditionalWaterVolume;

        public double MaxAdditionalWaterVolumeInPercentage => maxAdditionalWaterVolumeInPercentage;

        public double MinAdditionalWaterVolumeInPercentage => minAdditionalWaterVolumeInPercentage;

        public double MaxAdditionalWaterTemperature => GetMaxAdditionalWaterTemperature();

        public double MinAdditionalWaterTemperature => GetMinAdditionalWaterTemperature();

        public double AdditionalWaterFlow => additionalWaterFlow;

        public int MaxDripTime => maxDripTime;

        /// <summary>
        /// Backed by a field with no initializer, so it returns 0.
        /// </summary>
        public int MinDripTime => minDriptime;

        /// <summary>
        /// Reads the unit on each call, so a change in UnitManager shows up on the next read
        /// without any notification.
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

        /// <summary>
        /// Same unit selection as the recipe volume getters: 2000 ml or 68 oz.
        /// </summary>
        private double GetMaxAdditionalWaterVolume()
        {
            switch (UnitManager.Instance.VolumeUnit)
            {
                case VolumeUnits.gram:
                    return maxAdditionalWaterVolumeInMl;

                case VolumeUnits.unze:
                    return maxAdditionalWaterVolumeInOz;

                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Additional water allows 20–99 °C, wider than the 70–99 °C recipe temperature range.
        /// </summary>
        private double GetMaxAdditionalWaterTemperature()
        {
            switch (UnitManager.Instance.TemperatureUnit)
            {
                case TemperatureUnits.celcius:
                    return maxAdditionalWaterTemperatureInCelcius;

                case TemperatureUnits.fahrenheit:
                    return maxAdditionalWaterTemperatureInFahrenheit;

                default:
                    throw new System.NotImplementedException();
            }
        }

        private double GetMinAdditionalWaterTemperature()
        {
            switch (UnitManager.Instance.TemperatureUnit)
            {
                case TemperatureUnits.celcius:
                    return minAdditionalWaterTemperatureInCelcius;

                case TemperatureUnits.fahrenheit:
                    return minAdditionalWaterTemperatureInFahrenheit;

                default:
                    throw new System.NotImplementedException();
            }
        }

        private readonly double defaultRecipeVolumeInMl = 2000;

        /// <summary>
        /// 68 oz is about 2011 ml, the whole-ounce counterpart of 2000 ml (67.63 oz).
        /// </summary>
        private readonly double defaultRecipeVolumeInOz = 68;

        private readonly double maxRecipeVolumeInMl = 4000;

        private readonly double minRecipeVolumeInMl = 1000;

        /// <summary>
        /// 4000 / 29.5735 = 135.256, which rounds to 135.26.
        /// </summary>
        private readonly double maxRecipeVolumeInOz = 135.26;

        /// <summary>
        /// 1000 / 29.5735 = 33.814, which rounds to 33.81.
        /// </summary>
        private readonly double minRecipeVolumeInOz = 33.81;

        private readonly double volumeStepsInMl = 100;

        /// <summary>
        /// A 5 oz step is about 148 ml, compared with the 100 ml metric step.
        /// </summary>
        private readonly double volumeStepsInOz = 5;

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
        /// A 2 °F step is about 1.1 °C, close to the 1 °C metric step.
        /// </summary>
        private readonly double temperatureStepsInFahrenheit = 2;

        /// <summary>
        /// The default of 56 lies inside the 50–70 bounds below.
        /// </summary>
        private readonly double defaultGroundCoffee = 56;

        private readonly double maxGroundCoffee = 70;

        private readonly double minGroundCoffee = 50;

        private readonly double maxAdditionalWaterVolumeInMl = 2000;

        /// <summary>
        /// Matches defaultRecipeVolumeInOz (68), the same whole-ounce rounding of 2000 ml.
        /// </summary>
        private readonly double maxAdditionalWaterVolumeInOz = 68;

        private readonly double maxAdditionalWaterVolumeInPercentage = 100;

        /// <summary>
        /// Allows down to 1 percent, while the advanced dilution bypass of this family starts at 5
        /// percent.
        /// </summary>
        private readonly double minAdditionalWaterVolumeInPercentage = 1;

        private readonly double minAdditionalWaterVolume;

        private readonly double maxAdditionalWaterTemperatureInCelcius = 99;

        /// <summary>
        /// 99 °C is 210.2 °F, rounded to the whole degree 210.
        /// </summary>
        private readonly double maxAdditionalWaterTemperatureInFahrenheit = 210;

        private readonly double minAdditionalWaterTemperatureInCelcius = 20;

        /// <summary>
        /// 20 °C converts exactly to 68 °F.
        /// </summary>
        private readonly double minAdditionalWaterTemperatureInFahrenheit = 68;

        /// <summary>
        /// A single fixed flow with no range; it is the same value as the advanced BypassFlow.
        /// </summary>
        private readonly double additionalWaterFlow = 16;

        /// <summary>
        /// 300, the same value as the advanced MaxDripTime of this family.
        /// </summary>
        private readonly int maxDripTime = 300;

        private readonly int minDriptime;
    }
}
