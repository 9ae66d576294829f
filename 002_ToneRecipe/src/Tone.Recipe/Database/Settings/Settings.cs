using Tone.Recipe.Units;

namespace Tone.Recipe.Database.Settings
{
    /// <summary>
    /// Plain holder for the four persisted settings, which SettingsManager serializes to and from
    /// JSON.
    /// </summary>
    public class Settings
    {
        public bool IsInitialLaunch { get; set; }
        public int AppVersionNumber { get; set; }
        public VolumeUnits VolumeUnit { get; set; }
        public TemperatureUnits TemperatureUnit { get; set; }

        /// <summary>
        /// The parameter names match the property names, which lets System.Text.Json deserialize
        /// through this constructor, the only one the type has.
        /// </summary>
        public Settings(bool isInitialLaunch, int appVersionNumber, VolumeUnits volumeUnit, TemperatureUnits temperatureUnit)
        {
            IsInitialLaunch = isInitialLaunch;
            AppVersionNumber = appVersionNumber;
            VolumeUnit = volumeUnit;
            TemperatureUnit = temperatureUnit;
        }
    }
}
