using System.Text.Json;
using Tone.Recipe.Units;
using Tone.UI.MAUI;
using StoredSettings = Tone.Recipe.Database.Settings.Settings;

namespace Tone.Tests.UI.Settings
{
    [Collection(AppCollection.Name)]
    public class SettingsTests
    {
        private readonly AppFixture f;

        public SettingsTests(AppFixture fixture)
        {
            f = fixture;
        }

        private static StoredSettings Stored()
        {
            return JsonSerializer.Deserialize<StoredSettings>(File.ReadAllText(Path.Combine(TestAppData.Directory, "AppSettings")));
        }

        [Fact]
        public void VolumeUnitToggleSwitchesUnitSettingsAndInputs()
        {
            var input = f.App.Touch03ViewModel.AdvancedMenu.BloomingInput.Water;
            var value = input.Value;
            input.Value = "48";

            f.App.SettingsViewModel.VolumeUnitSelector.RightCommand.Execute(null);
            var (unit, stored, shown) = (UnitManager.Instance.VolumeUnit, Stored().VolumeUnit, (input.Unit, input.Value));
            f.App.SettingsViewModel.VolumeUnitSelector.LeftCommand.Execute(null);
            input.Value = value;

            Assert.Equal((VolumeUnits.unze, VolumeUnits.unze, ("oz", "1.62")), (unit, stored, shown));
            Assert.Equal((VolumeUnits.gram, VolumeUnits.gram), (UnitManager.Instance.VolumeUnit, Stored().VolumeUnit));
        }

        [Fact]
        public void TemperatureUnitToggleSwitchesUnitSettingsAndInputs()
        {
            var input = f.App.Touch03ViewModel.AdvancedMenu.BloomingInput.Temperature;
            var value = input.Value;
            input.Value = "95";

            f.App.SettingsViewModel.TemperatueUnitSelector.RightCommand.Execute(null);
            var (unit, stored, shown) = (UnitManager.Instance.TemperatureUnit, Stored().TemperatureUnit, (input.Unit, input.Value));
            f.App.SettingsViewModel.TemperatueUnitSelector.LeftCommand.Execute(null);
            var back = input.Value;
            input.Value = value;

            Assert.Equal((TemperatureUnits.fahrenheit, TemperatureUnits.fahrenheit, ("°F", "203")), (unit, stored, shown));
            Assert.Equal((TemperatureUnits.celcius, TemperatureUnits.celcius, "95"), (UnitManager.Instance.TemperatureUnit, Stored().TemperatureUnit, back));
        }

        [Fact]
        public void LanguagePickerRelabelsTabsAndMenus()
        {
            var app = f.App;
            var tabButtons = new[] { app.Touch03TabButton, app.Touch04TabButton, app.TouchETabButton, app.ServiceTabButton, app.SettingsTabButton };
            var openTab = tabButtons.First(b => b.IsSelected);
            var proven = app.Touch03ViewModel.MenuNavigation.MenuButtons[0];
            app.SettingsTabButton.SelectedCommand.Execute(null);

            try
            {
                foreach (var (language, service, settings, menu) in new[] { ("Deutsch", "Service", "Einstellungen", "bewährt"), ("中国人", "服务", "设置", "经典"), ("English", "Service", "Settings", "proven") })
                {
                    app.SettingsViewModel.LanguageSelector.SelectedLanguage = language;
                    Assert.Equal((service, settings), (app.ServiceTabButton.Content, app.SettingsTabButton.Content));

                    app.ServiceTabButton.SelectedCommand.Execute(null);
                    Assert.True(app.ServiceViewModel.IsOpen);
                    app.Touch03TabButton.SelectedCommand.Execute(null);
                    proven.SelectedCommand.Execute(null);
                    Assert.Equal((menu, true), (proven.Content, app.Touch03ViewModel.BasicMenu.IsOpen));
                    proven.SelectedCommand.Execute(null);
                    app.SettingsTabButton.SelectedCommand.Execute(null);
                    Assert.True(app.SettingsViewModel.IsOpen);
                }
            }
            finally
            {
                app.SettingsViewModel.LanguageSelector.SelectedLanguage = "English";
                openTab.SelectedCommand.Execute(null);
            }
        }

        [Fact]
        public void DocumentAndSocialMediaLinksOpenInTheBrowser()
        {
            var documents = f.App.SettingsViewModel.DocumentList;
            var social = f.App.SettingsViewModel.SocialMedia;
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                foreach (var button in new[] { documents.Datasheet, documents.FirstSteps, documents.Manual03, documents.TroubleShootingList, documents.UserVideos, documents.Firmware, documents.Touch04Datasheet, social.FacebookButton, social.InstagramButton, social.LinkedInButton })
                {
                    button.ClickCommand.Execute(null);
                }
                social.BelvoTiaCommand.Execute(null);
            }
            finally
            {
                Console.SetOut(console);
            }

            var opened = output.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("Open in browser: ")).Select(l => l.Substring(17));
            Assert.Equal(new[]
            {
                "https://downloads.example/datasheet", "https://downloads.example/first-steps", "https://downloads.example/manual-03",
                "https://downloads.example/troubleshooting-list", "https://downloads.example/user-videos", "https://downloads.example/firmware",
                "https://downloads.example/touch-04-datasheet.pdf", "https://www.facebook.com/examplecompany", "https://www.instagram.com/examplecompany/",
                "https://www.linkedin.com/company/examplecompany", "https://www.company.example/",
            }, opened);
        }
    }
}
