/*
 * Drives the Touch E tab through the app's view models, checked against the fixture's TouchE
 * object. One test lists and selects the machine and reads its four slot names, one sends a saved
 * advanced recipe to slot 2 and parses the bytes stored there, and one saves, validates, reopens,
 * exports, imports and deletes recipes on disk. Every test uses one AppFixture shared by the
 * collection, so app state and recipe folders carry over from test to test. That is why the tests
 * delete the categories they create and finish by selecting the Touch 03 tab.
 */
using Microsoft.Maui.Storage;
using Tone.Machine.New;
using Tone.Recipe.Models.TouchE;
using Tone.UI.MAUI;
using Tone.UI.MAUI.ViewModels.TouchE;
using Tone.UI.MAUI.ViewModels.TouchE.AdvancedMenu;

namespace Tone.Tests.UI.TouchE
{
    /// <summary>
    /// The Touch E tab's jobs, tapped through the app's TouchEViewModel (its tab button stays hidden in the view).
    /// </summary>
    [Collection(AppCollection.Name)]
    public class TouchETests
    {
        private readonly AppFixture f;

        public TouchETests(AppFixture fixture)
        {
            f = fixture;
        }

        private TouchEViewModel Tab => f.App.TouchEViewModel;
        private AdvancedMenuViewModel A => Tab.AdvancedMenu;
        /// <summary>
        /// Saved recipes end up at Location + category + "/" + name, and the tests build their file
        /// paths the same way.
        /// </summary>
        private static string Location => FileSystem.Current.AppDataDirectory + "/TouchE/Advanced Recipes/";

        // brew volume, temperature; preinfusion flow, pressure; turbulence phase time, pressure, transition; development pressure, transition
        private string[] Inputs
        {
            // The getter's order follows the comment above and must stay in step with the setter,
            // because the tests compare whole arrays.
            get => new[] { A.BrewInput.BrewVolume.Value, A.BrewInput.BrewTemperature.Value, A.PreinfusionInput.Flow.Value, A.PreinfusionInput.Pressure.Value,
                A.TurbulenceInput.PhaseTime.Value, A.TurbulenceInput.Pressure.Value, A.TurbulenceInput.TransitionTime.Value,
                A.DevelopmentInput.Pressure.Value, A.DevelopmentInput.TransitionTime.Value };
            // Needs at least nine elements or indexing throws, and any extra elements are ignored.
            set => (A.BrewInput.BrewVolume.Value, A.BrewInput.BrewTemperature.Value, A.PreinfusionInput.Flow.Value, A.PreinfusionInput.Pressure.Value,
                A.TurbulenceInput.PhaseTime.Value, A.TurbulenceInput.Pressure.Value, A.TurbulenceInput.TransitionTime.Value,
                A.DevelopmentInput.Pressure.Value, A.DevelopmentInput.TransitionTime.Value) = (value[0], value[1], value[2], value[3], value[4], value[5], value[6], value[7], value[8]);
        }

        /// <summary>
        /// Discovery is asynchronous, so the wait for the serial number from f.TouchE.Text(5) comes
        /// first. Single then throws if the list holds the machine twice. The tests run
        /// SelectedCommand again on the returned machine before they finish.
        /// </summary>
        private async Task<ToneMachineViewModel> TapTouchE()
        {
            var list = Tab.MachineMenu.MachineList;
            await AppFixture.Until(() => list.Machines.Any(m => m.SerialNumber == f.TouchE.Text(5)));
            var machine = list.Machines.Single(m => m.SerialNumber == f.TouchE.Text(5));
            machine.SelectedCommand.Execute(null);
            return machine;
        }

        /// <summary>
        /// Opens the advanced menu through the first menu button, fills all nine inputs and saves
        /// into a new category named by the caller. It checks nothing about the outcome, so callers
        /// assert success or the error themselves.
        /// </summary>
        private void SaveRecipe(string[] inputs, string name, string category)
        {
            f.App.TouchETabButton.SelectedCommand.Execute(null);
            Tab.MenuNavigation.MenuButtons[0].SelectedCommand.Execute(null);
            Assert.True(A.IsOpen);
            Inputs = inputs;
            A.SaveRecipeButton.SelectedCommand.Execute(null);
            A.RecipeSaveMenu.RecipeInfoInput.Name = name;
            // Choosing "create new category" is what makes NewCategory the category the recipe is
            // saved under.
            A.RecipeSaveMenu.CategorySelector.SelectedCategory = "create new category";
            A.RecipeSaveMenu.CategorySelector.NewCategory = category;
            A.RecipeSaveMenu.SaveButton.ClickCommand.Execute(null);
        }

        [Fact]
        public async Task ADiscoveredTouchEIsListedAndSelectedAndShowsItsFourSlots()
        {
            f.App.TouchETabButton.SelectedCommand.Execute(null);
            var machine = await TapTouchE();
            var slots = Tab.MachineMenu.MachineRecipes;

            Assert.True(machine.IsSelected);
            // Slot buttons show their words on separate lines, as "E\nsent\nbrew" later shows, so
            // newlines become spaces before the comparison with RecipeName(0..3).
            Assert.Equal(Enumerable.Range(0, 4).Select(f.TouchE.RecipeName),
                new[] { slots.RecipeButton0, slots.RecipeButton1, slots.RecipeButton2, slots.RecipeButton3 }.Select(b => b.Content.Replace("\n", " ")));
            machine.SelectedCommand.Execute(null);
            f.App.Touch03TabButton.SelectedCommand.Execute(null);
        }

        [Fact]
        public async Task AnAdvancedRecipePickedForASlotIsSentToTheTouchE()
        {
            SaveRecipe(new[] { "180", "91", "5", "2", "14", "11", "5", "8", "9" }, "E sent brew", "E send");
            Tab.MenuNavigation.MenuButtons[0].SelectedCommand.Execute(null);
            var machine = await TapTouchE();
            // Clicking slot 2 opens the recipe selection. Advanced recipes come grouped by
            // category, and SelectMany flattens them to find the one saved above.
            Tab.MachineMenu.MachineRecipes.RecipeButton2.ClickCommand.Execute(null);
            Tab.RecipeSelectionMenu.AdvancedRecipeSelection.AdvancedRecipes.SelectMany(c => c)
                .Single(r => r.RecipeModel.Name == "E sent brew").ClickCommand.Execute(null);

            await AppFixture.Until(() => f.TouchE.RecipeName(2) == "E sent brew");
            // Two zero bytes are put in front of the slot's stored bytes before parsing, and the
            // cast expects a TouchERecipe back.
            var sent = (TouchERecipe)new TouchERecipePacketParser().CreateRecipe(new byte[2].Concat(f.TouchE.Recipe(2)).ToArray());
            // The slot number is 2 and the inputs come back as sent: 180 ml, flow 5, pressure 2,
            // then 14, 11, 5, 8 and 9. Temperature (91) is not compared.
            Assert.Equal((2, 180, 5d, 2d, 14d, 11d, 5d, 8d, 9d), (sent.Number, sent.VolumeInMl, sent.PreinfusionValues.Flow, sent.PreinfusionValues.Pressure,
                sent.TurbulenceValues.PhaseTime, sent.TurbulenceValues.Pressure, sent.TurbulenceValues.TransitionTime, sent.DevelopmentValues.Pressure, sent.DevelopmentValues.TransitionTime));
            Assert.Equal("E\nsent\nbrew", Tab.MachineMenu.MachineRecipes.RecipeButton2.Content);
            Assert.False(Tab.RecipeSelectionMenu.IsOpen);
            machine.SelectedCommand.Execute(null);
            // Removing the category folder keeps later tests and runs from finding this recipe
            // again.
            Directory.Delete(Location + "E send", true);
            f.App.Touch03TabButton.SelectedCommand.Execute(null);
        }

        [Fact]
        public void AdvancedRecipesAreSavedReopenedExportedImportedAndDeletedAndOutOfRangeValuesRefused()
        {
            var values = new[] { "250", "90", "6", "2.5", "12", "10", "4", "7", "11" };
            SaveRecipe(values, "E my brew", "E mine");
            Assert.True(File.Exists(Location + "E mine/E my brew"));
            Assert.False(A.RecipeSaveMenu.IsOpen);

            // This set is refused with a preinfusion error, and the check that no "E bad" folder
            // exists proves nothing was written.
            SaveRecipe(new[] { "300", "85", "5", "4", "15", "11", "5", "8", "12" }, "E bad brew", "E bad");
            Assert.Equal((true, "Preinfusion input is invalid"), (A.RecipeSaveMenu.IsError, A.RecipeSaveMenu.ErrorMessage));
            Assert.False(Directory.Exists(Location + "E bad"));
            A.RecipeSaveMenu.CloseButton.ClickCommand.Execute(null);

            var edit = A.RecipeEditMenu;
            // Recipes is indexed in step with Categories. An unknown category gives index -1 and
            // the lookup fails.
            ToneRecipeViewModel Find(string category, string name) =>
                edit.Recipes[edit.Categories.ToList().FindIndex(c => c.CategoryName == category)].Single(r => r.RecipeModel.Name == name);
            A.EditRecipeButton.ClickCommand.Execute(null);
            Find("E mine", "E my brew").ClickCommand.Execute(null);
            // Picking a recipe in the edit menu loads it back into the inputs and returns to the
            // main menu.
            Assert.Equal(values, Inputs);
            Assert.Equal((false, true), (edit.IsOpen, A.IsMainMenuOpen));

            A.EditRecipeButton.ClickCommand.Execute(null);
            edit.CategoryCreateButton.ClickCommand.Execute(null);
            edit.CategoryCreateSection.NameInput.Name = "E empty";
            edit.CategoryCreateSection.SaveButton.ClickCommand.Execute(null);
            Assert.Contains("E empty", edit.Categories.Select(c => c.CategoryName));

            // Export writes the exported file's path to the console, so Console.Out is redirected
            // around the two clicks and restored before the assertion.
            var shared = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(shared);
            edit.ExportButton.ClickCommand.Execute(null);
            Find("E mine", "E my brew").ClickCommand.Execute(null);
            edit.ExportButton.ClickCommand.Execute(null);
            Console.SetOut(stdout);
            Assert.Contains(Location + "E mine/E my brew", shared.ToString());

            var file = Path.Combine(Path.GetTempPath(), "E shared brew");
            // The import file is a copy of the saved recipe with its name changed, so it cannot
            // clash with the original.
            File.WriteAllText(file, File.ReadAllText(Location + "E mine/E my brew").Replace("E my brew", "E shared brew"));
            AppFixture.Answer(file);
            edit.ImportButton.ClickCommand.Execute(null);
            // Imported recipes appear under the "Import" category, and opening one puts its name
            // into the save menu.
            Find("Import", "E shared brew").ClickCommand.Execute(null);
            Assert.Equal("E shared brew", A.RecipeSaveMenu.RecipeInfoInput.Name);

            A.EditRecipeButton.ClickCommand.Execute(null);
            // Between the two waste clicks, the imported recipe and every category starting with
            // "E " are picked. The confirmation's delete button then removes them all.
            edit.WasteButton.ClickCommand.Execute(null);
            Find("Import", "E shared brew").ClickCommand.Execute(null);
            edit.Categories.Where(c => c.CategoryName.StartsWith("E ")).ToList().ForEach(c => c.ClickCommand.Execute(null));
            edit.WasteButton.ClickCommand.Execute(null);
            edit.DeleteConfirmationSection.DeleteButton.ClickCommand.Execute(null);
            // Location ends in "/", so any leftover test folder would show up as a path containing
            // "/E ".
            Assert.DoesNotContain(Directory.GetFileSystemEntries(Location), p => p.Contains("/E "));
            Assert.False(File.Exists(Location + "Import/E shared brew"));
            Assert.DoesNotContain(edit.Categories, c => c.CategoryName.StartsWith("E "));
            File.Delete(file);
            f.App.Touch03TabButton.SelectedCommand.Execute(null);
        }
    }
}
