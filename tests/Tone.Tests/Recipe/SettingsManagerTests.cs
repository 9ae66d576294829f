/*
 * Checks that setting the volume and temperature units on the SettingsManager singleton writes
 * them to the AppSettings JSON file in the test app data folder, then puts back the units it
 * started with so later tests see them unchanged.
 */
using System.Text.Json;
using Tone.Recipe.Database.Settings;
using Tone.Recipe.Units;

namespace Tone.Tests.Recipe
{
    public class SettingsManagerTests
    {
        [Fact]
        public void ChangedSettingsAreWrittenToTheAppSettingsFile()
        {
            var settings = SettingsManager.Instance;
            var units = (settings.VolumeUnit, settings.TemperatureUnit);

            settings.VolumeUnit = VolumeUnits.unze;
            settings.TemperatureUnit = TemperatureUnits.fahrenheit;
            // The file is read before the units are restored, because restoring them goes through
            // the same setters and would overwrite what is being checked.
            var stored = JsonSerializer.Deserialize<Settings>(File.ReadAllText(Path.Combine(TestAppData.Directory, "AppSettings")));
            (settings.VolumeUnit, settings.TemperatureUnit) = units;

            Assert.Equal(VolumeUnits.unze, stored.VolumeUnit);
            Assert.Equal(TemperatureUnits.fahrenheit, stored.TemperatureUnit);
        }
    }
}
