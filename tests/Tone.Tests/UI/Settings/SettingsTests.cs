/*
 * Tests the Settings tab of the shared app and the first-launch import of legacy Touch03 recipes.
 * AppFixture calls PlaceLegacyRecipes before creating the app, so one basic tea recipe and one
 * advanced coffee recipe sit in the legacy folders for the first start to import. The unit tests
 * toggle a unit selector and compare the unit manager, the AppSettings file, and a blooming
 * input's unit and value. The language test checks relabelled tabs and menus, and the link test
 * captures what is printed to the console. Tests that change the open tab, the language or the
 * stored units put them back.
 */
using System.Text.Json;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Models;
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

        /// <summary>
        /// An older app version's recipes, left in the legacy folders under the app data folder before the app first starts
        /// (AppFixture places them before it creates the app).
        /// </summary>
        internal static void PlaceLegacyRecipes()
        {
            var paths = new Touch03PathService();
            // The basic recipe goes into a "tea bold" subfolder; the import test expects the
            // imported copy under the same subfolder name in BasicRecipeLocation.
            var (proven, advanced) = (paths.LegacyBasicRecipeLocation + "/tea bold", paths.LegacyAdvancedRecipeLocation + "/Legacy");
            Directory.CreateDirectory(proven);
            Directory.CreateDirectory(advanced);
            new Touch03RecipeFileSaver().StoreRecipe(proven, new Tone.Recipe.Creation.Basic.Touch03.BasicRecipeCreator().CreateRecipe(
                new Tone.Recipe.Creation.Basic.Touch03.Tea.BasicTeaRecipeInputModel("Legacy bold", RecipeTypes.teaBoldBasic, "tea bold", 300, 85)));
            new Touch03RecipeFileSaver().StoreRecipe(advanced, new Tone.Recipe.Creation.Advanced.Touch03.AdvancedRecipeCreator().CreateRecipe(
                new Tone.Recipe.Creation.Advanced.Touch03.AdvancedRecipeInputModel("Legacy pulses", RecipeTypes.coffeeAdvanced, "", 300, BeverageTypes.coffee,
                    new(50, 93, 5), new(150, 93, 5, 3, 5), new(100, 92, 5, 2, 5, 10))));
        }

        /// <summary>
        /// Finds the currently selected tab button so a test can return to it afterwards; First
        /// throws if no tab is selected.
        /// </summary>
        private SelectionButtonViewModel OpenTab => new[] { f.App.Touch03TabButton, f.App.Touch04TabButton, f.App.TouchETabButton, f.App.ServiceTabButton, f.App.SettingsTabButton }.First(b => b.IsSelected);

        private static StoredSettings Stored()
        {
            // Reads the persisted settings straight from the file, so the assertions check what
            // was written rather than in-memory state.
            return JsonSerializer.Deserialize<StoredSettings>(File.ReadAllText(Path.Combine(TestAppData.Directory, "AppSettings")));
        }

        /// <summary>
        /// Taps the unit toggle's right side, then its left side, with the input at value: the unit set, the unit stored
        /// and what the input shows after each tap.
        /// </summary>
        private static (T, T, string, string)[] Toggle<T>(TwoWayToggleButtonViewModel toggle, dynamic input, string value, Func<(T, T)> units)
        {
            // Typed as dynamic, the input's Value and Unit are bound at run time, so any input
            // object with those string properties can be passed.
            string kept = input.Value;
            // The value is set before toggling so each tap shows it converted. For example, 48 in
            // grams shows as "1.62" in ounces on the right tap and as "48" again on the left.
            input.Value = value;
            var shown = new List<(T, T, string, string)>();
            // Right is tapped before left, so the toggle always ends on its left unit, grams or
            // celsius here.
            foreach (var side in new[] { toggle.RightCommand, toggle.LeftCommand })
            {
                side.Execute(null);
                var (unit, stored) = units();
                shown.Add((unit, stored, (string)input.Unit, (string)input.Value));
            }
            // The kept value is restored after the unit is back on the left side.
            input.Value = kept;
            return shown.ToArray();
        }

        [Fact]
        public void VolumeUnitToggleSwitchesUnitSettingsAndInputs()
        {
            Assert.Equal(new[] { (VolumeUnits.unze, VolumeUnits.unze, "oz", "1.62"), (VolumeUnits.gram, VolumeUnits.gram, "g", "48") },
                Toggle(f.App.SettingsViewModel.VolumeUnitSelector, f.App.Touch03ViewModel.AdvancedMenu.BloomingInput.Water, "48",
                    () => (UnitManager.Instance.VolumeUnit, Stored().VolumeUnit)));
        }

        [Fact]
        public void TemperatureUnitToggleSwitchesUnitSettingsAndInputs()
        {
            // 95 °C converts to 95 × 9 / 5 + 32 = 203 °F, and back to 95 on the left tap.
            Assert.Equal(new[] { (TemperatureUnits.fahrenheit, TemperatureUnits.fahrenheit, "°F", "203"), (TemperatureUnits.celcius, TemperatureUnits.celcius, "°C", "95") },
                Toggle(f.App.SettingsViewModel.TemperatueUnitSelector, f.App.Touch03ViewModel.AdvancedMenu.BloomingInput.Temperature, "95",
                    () => (UnitManager.Instance.TemperatureUnit, Stored().TemperatureUnit)));
        }

        [Fact]
        public void LanguagePickerRelabelsTabsAndMenus()
        {
            var app = f.App;
            var openTab = OpenTab;
            // Menu button 0 of the Touch03 tab is the one labelled "proven" in English; the test
            // expects it to open the basic menu.
            var proven = app.Touch03ViewModel.MenuNavigation.MenuButtons[0];
            app.SettingsTabButton.SelectedCommand.Execute(null);

            try
            {
                // Each tuple holds a language and the expected Service tab, Settings tab and
                // proven-menu labels. English comes last, so the loop ends in the starting
                // language.
                foreach (var (language, service, settings, menu) in new[] { ("Deutsch", "Service", "Einstellungen", "bewährt"), ("中国人", "服务", "设置", "经典"), ("English", "Service", "Settings", "proven") })
                {
                    app.SettingsViewModel.LanguageSelector.SelectedLanguage = language;
                    Assert.Equal((service, settings), (app.ServiceTabButton.Content, app.SettingsTabButton.Content));

                    app.ServiceTabButton.SelectedCommand.Execute(null);
                    Assert.True(app.ServiceViewModel.IsOpen);
                    app.Touch03TabButton.SelectedCommand.Execute(null);
                    proven.SelectedCommand.Execute(null);
                    Assert.Equal((menu, true), (proven.Content, app.Touch03ViewModel.BasicMenu.IsOpen));
                    // Tapping the proven button a second time undoes the first tap before the next
                    // language is picked.
                    proven.SelectedCommand.Execute(null);
                    app.SettingsTabButton.SelectedCommand.Execute(null);
                    Assert.True(app.SettingsViewModel.IsOpen);
                }
            }
            finally
            {
                // Resets the language and the open tab even when an assertion fails part way
                // through the loop.
                app.SettingsViewModel.LanguageSelector.SelectedLanguage = "English";
                openTab.SelectedCommand.Execute(null);
            }
        }

        [Fact]
        public void DocumentAndSocialMediaLinksOpenInTheBrowser()
        {
            var documents = f.App.SettingsViewModel.DocumentList;
            var social = f.App.SettingsViewModel.SocialMedia;
            // Opened links are printed as lines starting "Open in browser: ". Console.Out is
            // swapped for a StringWriter to capture them and restored in the finally block.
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

            // Substring(17) strips the prefix, which is exactly 17 characters including the
            // trailing space.
            var opened = output.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("Open in browser: ")).Select(l => l.Substring(17));
            // Assert.Equal compares the sequences in order, so the links must appear in the order
            // the buttons were tapped, with the command's link last.
            Assert.Equal(new[]
            {
                "https://downloads.example/datasheet", "https://downloads.example/first-steps", "https://downloads.example/manual-03",
                "https://downloads.example/troubleshooting-list", "https://downloads.example/user-videos", "https://downloads.example/firmware",
                "https://downloads.example/touch-04-datasheet.pdf", "https://www.facebook.com/examplecompany", "https://www.instagram.com/examplecompany/",
                "https://www.linkedin.com/company/examplecompany", "https://www.company.example/",
            }, opened);
        }

        [Fact]
        public void FirstLaunchImportsTheLegacyRecipesIntoTheTouch03Lists()
        {
            var tab = f.App.Touch03ViewModel;
            var openTab = OpenTab;
            f.App.Touch03TabButton.SelectedCommand.Execute(null);

            tab.MenuNavigation.MenuButtons[0].SelectedCommand.Execute(null);
            // The test expects the imported basic recipe in basic list 6, the list for its "tea
            // bold" type.
            var proven = tab.BasicMenu.BasicRecipes[6].Select(r => r.Name).ToArray();
            tab.MenuNavigation.MenuButtons[1].SelectedCommand.Execute(null);
            // The advanced recipes are read from the edit menu opened by its edit button, and its
            // grouped lists are flattened before the names are taken.
            tab.AdvancedMenu.EditRecipeButton.ClickCommand.Execute(null);
            var advanced = tab.AdvancedMenu.RecipeEditMenu.Recipes.SelectMany(r => r).Select(r => r.Name).ToArray();
            // Tapping menu button 1 again undoes the earlier tap before the previously open tab is
            // restored.
            tab.MenuNavigation.MenuButtons[1].SelectedCommand.Execute(null);
            openTab.SelectedCommand.Execute(null);

            Assert.Contains("Legacy bold", proven);
            Assert.Contains("Legacy pulses", advanced);
            // After the first launch, the stored settings no longer mark an initial launch and
            // record app version 300.
            Assert.Equal((false, 300), (Stored().IsInitialLaunch, Stored().AppVersionNumber));

            // the user deletes the imported recipe; a later start (settings at 300) does not import it again
            var imported = Path.Combine(new Touch03PathService().BasicRecipeLocation, "tea bold", "Legacy bold");
            // Only the imported copy is deleted, so any second import would recreate it and the
            // final check would fail.
            File.Delete(imported);
            var running = Microsoft.Maui.Controls.Application.Current;
            try
            {
                // Builds a second app over the same app data folder; with version 300 stored, it
                // must not import again.
                MauiProgram.CreateMauiApp();
            }
            finally
            {
                // Application.Current is put back so the other tests keep using the fixture's app.
                Microsoft.Maui.Controls.Application.Current = running;
            }
            Assert.False(File.Exists(imported));
        }
    }
}
