/*
 * Exercises the Touch 04 tab through its view models against simulated machines and the test app's
 * data folder. Each test instance switches to the Touch 04 tab and clears machine selections, and
 * Dispose restores both. Commands are run through a reflection-based Tap, and alerts or shared
 * file paths are read from redirected console output. Recipes, sets and categories get random name
 * suffixes, since files are not removed afterwards. Export, delete and import share the Manage and
 * DeleteWithNewCategory helpers, which expect the edit menu's modes in a fixed order.
 */
using System.Text;
using Microsoft.Maui.Controls;
using Tone.Machine.New;
using Tone.Machine.Simulator;
using Tone.Recipe.Models;
using Tone.UI.MAUI;
using Tone.UI.MAUI.Touch04;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Menus;

namespace Tone.Tests.UI.Touch04;

/// <summary>
/// The Touch 04 tab's jobs, tapped through the tab's view models; opening the tab resets its menus.
/// </summary>
[Collection(AppCollection.Name)]
public class Touch04JobTests : IDisposable
{
    /// <summary>
    /// t is read once in the constructor, so every test uses the same Touch04ViewModel instance of
    /// the shared app.
    /// </summary>
    private readonly AppFixture f;
    private readonly Touch04ViewModel t;
    private readonly SelectionButtonViewModel mTab;

    public Touch04JobTests(AppFixture fixture)
    {
        f = fixture;
        t = f.App.Touch04ViewModel;
        var app = f.App;
        // Remembers whichever tab was selected, so Dispose can return to it; First throws if no
        // tab button is selected.
        mTab = new[] { app.Touch03TabButton, app.Touch04TabButton, app.TouchETabButton, app.ServiceTabButton, app.SettingsTabButton }.First(b => b.IsSelected);
        Tap(app.Touch04TabButton);
        UnselectMachines();
    }

    public void Dispose()
    {
        UnselectMachines();
        Tap(mTab);
    }

    private void UnselectMachines()
    {
        var menu = t.MachineMenu;
        // Multi-select is turned off first, then each machine still selected is tapped to toggle
        // it off. ToList takes a snapshot because the taps change IsSelected during the loop.
        if (menu.SelectMultipleMachinesButton.IsSelected)
        {
            Tap(menu.SelectMultipleMachinesButton);
        }
        menu.MachineList.Machines.Where(m => m.IsSelected).ToList().ForEach(Tap);
    }

    /// <summary>
    /// Six hex digits of a new GUID make names unlikely to clash with recipes or sets left by
    /// earlier runs.
    /// </summary>
    private static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N")[..6];

    /// <summary>
    /// Uses ClickCommand when the object has one and SelectedCommand otherwise, so buttons and
    /// machine items tap the same way. An object with neither throws.
    /// </summary>
    private static void Tap(object button) =>
        ((Command)(button.GetType().GetProperty("ClickCommand") ?? button.GetType().GetProperty("SelectedCommand")).GetValue(button)).Execute(null);

    private void Menu(int index) => Tap(t.MenuNavigation.MenuButtons[index]);

    private static void Choose(CategorySelectorViewModel selector, string category)
    {
        selector.SelectedCategory = selector.Categories.Contains(category) ? category : selector.Categories.Last();
        // Unlike the Touch 03 version, the typed name is given only when the selector reports
        // create mode.
        selector.NewCategory = selector.IsCreateMode ? category : "";
    }

    private static ToneRecipeViewModel Find(IEnumerable<IEnumerable<ToneRecipeViewModel>> recipes, string name) =>
        recipes.SelectMany(r => r).FirstOrDefault(r => r.Name == name);

    /// <summary>
    /// Byte 0 is the length of the ASCII text that starts at byte 1.
    /// </summary>
    private static string SetName(byte[] parameter) => Encoding.ASCII.GetString(parameter, 1, parameter[0]);

    // What the app writes to standard output (alerts, shared files) while a tap is handled.
    private static async Task<string> Printed(Action tap, string expected)
    {
        // An empty expected string matches at once, so Printed then returns right after the tap.
        // The finally block restores the console even when the wait times out or throws.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            tap();
            await AppFixture.Until(() => output.ToString().Contains(expected));
            return output.ToString();
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    private async Task<ToneMachineViewModel> Machine(SimulatedMachine machine)
    {
        ToneMachineViewModel vm = null;
        // The lambda assigns vm while testing it, so the loop exits holding the machine whose
        // address matches the simulator's.
        await AppFixture.Until(() => (vm = t.MachineMenu.MachineList.Machines.FirstOrDefault(m => m.Model.IpAddress == machine.Address.ToString())) != null);
        return vm;
    }

    private void SaveCoffee(string name)
    {
        var b = t.BasicMenu;
        // Selecting mild coffee is expected to open the creation dialog whose name and save button
        // are used next.
        Tap(b.CoffeeMildButton);
        b.BasicCoffeeRecipeCreation.RecipeInfoAndNameInput.Name = name;
        Tap(b.BasicCoffeeRecipeCreation.SaveButton);
    }

    private void SaveWater(string name, string category, string volume, string temperature)
    {
        var w = t.WaterMenu;
        (w.WaterInput.Water.Value, w.WaterInput.Temperature.Value) = (volume, temperature);
        Tap(w.SaveRecipeButton);
        w.SaveWaterRecipeMenu.RecipeNameInput.Name = name;
        Choose(w.SaveWaterRecipeMenu.CategorySelector, category);
        Tap(w.SaveWaterRecipeMenu.SaveButton);
        Assert.False(w.SaveWaterRecipeMenu.IsOpen, w.SaveWaterRecipeMenu.ErrorMessage);
    }

    private static void SaveAs(RecipeSaveMenuViewModel save, string name, string category)
    {
        // The right type button is tapped before naming; the advanced and freestyle tests expect
        // the stored type to be tea.
        Tap(save.RecipeInfoInput.RightRecipeTypeButton);
        save.RecipeInfoInput.Name = name;
        Choose(save.CategorySelector, category);
        Tap(save.SaveButton);
        Assert.False(save.IsOpen, save.ErrorMessage);
    }

    // In an edit menu, a category created, then deleted with the given one.
    private static void DeleteWithNewCategory(dynamic edit, string category)
    {
        // A local function rereads the categories after each command, because deletion changes the
        // list. Single throws unless exactly one category has each name.
        IEnumerable<CategoryTitleBoxViewModel> Categories() => edit.Categories;
        string created = Unique("C");
        Tap(edit.CategoryCreateButton);
        edit.CategoryCreateSection.NameInput.Name = created;
        Tap(edit.CategoryCreateSection.SaveButton);
        Tap(edit.WasteButton);
        Tap(Categories().Single(c => c.CategoryName == category));
        Tap(Categories().Single(c => c.CategoryName == created));
        Tap(edit.WasteButton);
        Tap(edit.DeleteConfirmationSection.DeleteButton);
        Assert.DoesNotContain(Categories(), c => c.CategoryName == category || c.CategoryName == created);
    }

    // A recipe edit menu's jobs: the recipe exported, its category and a new one deleted, the export imported and deleted.
    private static async Task Manage(dynamic edit, Action open, string location, string name, string category)
    {
        // Recipes live at Touch04/location/category/name. The export copy is placed outside that
        // tree, so deleting the category does not remove it.
        string folder = Path.Combine(TestAppData.Directory, "Touch04", location), file = Path.Combine(folder, category, name);
        string copy = Path.Combine(TestAppData.Directory, name);
        open();
        Tap(edit.ExportButton);
        // Export mode is entered, then the recipe is picked and exported. The wait ends once the
        // full file path is printed.
        await Printed(() => { Tap(Find(edit.Recipes, name)); Tap(edit.ExportButton); }, file);
        File.Copy(file, copy);
        DeleteWithNewCategory(edit, category);
        Assert.False(File.Exists(file));
        // The copy's path is queued as the answer to the import prompt. Imports are expected in
        // the location's "Import" folder, so file is repointed there before the final delete.
        AppFixture.Answer(copy);
        Tap(edit.ImportButton);
        Assert.True(File.Exists(file = Path.Combine(folder, "Import", name)));

        // the imported recipe deleted
        Tap(edit.WasteButton);
        Tap(Find(edit.Recipes, name));
        Tap(edit.WasteButton);
        Tap(edit.DeleteConfirmationSection.DeleteButton);
        Assert.False(File.Exists(file));
    }

    [Fact]
    public async Task MachinesAreListedAndOneOrSeveralSelected()
    {
        var list = t.MachineMenu.MachineList;
        // A second simulated Touch 04 is started so that two machines can be selected. The finally
        // block stops it and waits up to 30000 for it to drop out of the list.
        var second = f.Simulator.Start(MachineTypes.Touch04);
        try
        {
            var other = await Machine(second);
            var first = await Machine(f.Touch04);
            Tap(first);
            Tap(other);
            // In single mode, tapping the other machine replaces the first. In multi-select mode
            // both stay selected, and slot 0 is expected to show the "Choose recipe" placeholder.
            Assert.Equal(new[] { other }, list.GetSelectedMachines());

            Tap(t.MachineMenu.SelectMultipleMachinesButton);
            Tap(first);
            Assert.Equal(2, list.GetSelectedMachines().Length);
            Assert.Equal("Choose\n recipe", t.MachineMenu.MachineRecipes.RecipeButton0.PrimaryContent);
        }
        finally
        {
            f.Simulator.Stop(second);
            await AppFixture.Until(() => list.Machines.All(m => m.Model.IpAddress != second.Address.ToString()), 30000);
        }
    }

    [Fact]
    public async Task SlotsShowBrewingOrWaterRecipes()
    {
        var recipes = t.MachineMenu.MachineRecipes;
        Tap(await Machine(f.Touch04));
        // The toggle's right side switches the slot labels to water numbering, and the left side
        // switches them back.
        Assert.Equal("Recipe\n1", recipes.RecipeButton0.PrimaryContent);
        recipes.BrewToWaterToggleButton.RightCommand.Execute(null);
        Assert.Equal("Water\n4", recipes.RecipeButton3.PrimaryContent);
        recipes.BrewToWaterToggleButton.LeftCommand.Execute(null);
        Assert.Equal("Recipe\n4", recipes.RecipeButton3.PrimaryContent);
    }

    [Fact]
    public async Task StoredRecipeIsSentToSlotAndWaterToSlotPlusFour()
    {
        var recipes = t.MachineMenu.MachineRecipes;
        var selection = t.RecipeSelectionMenu;
        string coffee = Unique("Sent"), water = Unique("Sent water");
        // The coffee is saved in the basic menu and the water in the water menu under "Import".
        // The second tap on the water button is expected to close it before machines are used.
        Menu(0);
        SaveCoffee(coffee);
        Menu(3);
        SaveWater(water, "Import", "300", "85");
        Menu(3);

        Tap(await Machine(f.Touch04));
        Tap(recipes.RecipeButton1);
        Tap(Find(selection.BasicRecipeSelection.BasicRecipes, coffee));
        // Sending one recipe is expected to leave the machine's set name (parameter 4) empty.
        await AppFixture.Until(() => f.Touch04.RecipeName(1) == coffee && SetName(f.Touch04.Parameter(4)) == "");

        recipes.BrewToWaterToggleButton.RightCommand.Execute(null);
        // In water mode, slot 2 writes machine recipe 6, which is the slot index plus four.
        Tap(recipes.RecipeButton2);
        Tap(Find(selection.WaterRecipeSelection.WaterRecipes, water));
        await AppFixture.Until(() => f.Touch04.RecipeName(6) == water);
        Assert.Equal(water, recipes.RecipeButton2.PrimaryContent.Replace("\n", " "));
        recipes.BrewToWaterToggleButton.LeftCommand.Execute(null);
    }

    [Fact]
    public async Task SetComposedSavedAppliedEditedAndDeleted()
    {
        var menu = t.MachineMenu;
        var recipes = menu.MachineRecipes;
        var edit = t.SetEditMenu;
        string coffee = Unique("Set coffee"), set = Unique("Set"), category = Unique("S");
        var slots = new[] { recipes.RecipeButton0, recipes.RecipeButton1, recipes.RecipeButton2, recipes.RecipeButton3 };
        Menu(0);
        // Four coffees named coffee0 to coffee3 are saved so that each slot gets its own recipe.
        for (int i = 0; i < 4; i++)
        {
            SaveCoffee(coffee + i);
        }
        Menu(0);

        // composed offline, saved, saved again: overwrite asked
        for (int i = 0; i < 4; i++)
        {
            Tap(slots[i]);
            Tap(Find(t.RecipeSelectionMenu.BasicRecipeSelection.BasicRecipes, coffee + i));
        }
        for (int i = 0; i < 2; i++)
        {
            // "y" is queued on both passes. The first save expects no prompt, so Printed returns
            // immediately. The second must print "[Set already exists]" and is answered with the
            // queued "y".
            AppFixture.Answer("y");
            Tap(menu.SaveSetButton);
            menu.SaveSetMenu.NameInput.Name = set;
            Choose(menu.SaveSetMenu.CategorySelector, category);
            await Printed(() => Tap(menu.SaveSetMenu.SaveButton), i == 0 ? "" : "[Set already exists]");
            Assert.False(menu.SaveSetMenu.IsOpen, menu.SaveSetMenu.ErrorMessage);
        }

        // applied to the selected machine
        var machine = await Machine(f.Touch04);
        Tap(machine);
        Tap(menu.SelectSetButton);
        Tap(t.SetSelectMenu.Sets.SelectMany(s => s).Single(s => s.SetName == set));
        // Applying the set must write the set name into parameter 4 and coffee0 to coffee3 into
        // recipes 0 to 3. The machine is then deselected.
        await AppFixture.Until(() => SetName(f.Touch04.Parameter(4)) == set && Enumerable.Range(0, 4).All(i => f.Touch04.RecipeName(i) == coffee + i));
        Tap(machine);

        // edited: reopened in the slots; a category created; the set's category and the new one deleted
        Tap(menu.EditSetButton);
        Tap(edit.Sets.SelectMany(s => s).Single(s => s.SetName == set));
        // Reopening the set loads it into the slots; slot 3 shows the coffee name with spaces as
        // line breaks. Deleting the set's category must remove its folder under Touch04/Sets.
        Assert.Equal((set, (coffee + 3).Replace(" ", "\n")), (recipes.SetName, recipes.RecipeButton3.PrimaryContent));
        Tap(menu.EditSetButton);
        DeleteWithNewCategory(edit, category);
        Assert.False(Directory.Exists(Path.Combine(TestAppData.Directory, "Touch04/Sets", category)));
    }

    [Fact]
    public async Task ProvenCoffeeAndTeaCreatedOverwrittenAndManaged()
    {
        var b = t.BasicMenu;
        var c = b.BasicCoffeeRecipeCreation;
        string coffee = Unique("Proven"), tea = Unique("Tea"), copy = Path.Combine(TestAppData.Directory, coffee);
        string file = Path.Combine(TestAppData.Directory, "Touch04/Proven Recipes/coffee mild", coffee);
        Menu(0);
        // The coffee is saved twice under one name: at 2000 and then 3000, the second pass
        // answering "y" to "[Recipe already exists]". Both passes set ground coffee 65, one extra
        // drip second and dilution.
        foreach (var volume in new[] { "2000", "3000" })
        {
            AppFixture.Answer("y");
            Tap(b.CoffeeMildButton);
            (c.GroundCoffeeValueInput.Value, c.VolumeValueInput.Value) = ("65", volume);
            Tap(c.DripTimeIncreaseButton);
            c.DilutionInput.DilutionEnableButton.LeftCommand.Execute(null);
            (c.DilutionInput.DilutionVolume.Value, c.DilutionInput.DilutionTemperature.Value) = ("20", "80");
            c.RecipeInfoAndNameInput.Name = coffee;
            await Printed(() => Tap(c.SaveButton), volume == "2000" ? "" : "[Recipe already exists]");
            Assert.False(c.IsOpen, c.ErrorMessage);
        }
        // The expected basket "2", dilution volume 574 and the JSON fragments are the app's values
        // for the second save.
        Assert.Equal(("2", "574"), (c.RecipeInfoAndNameInput.BrewBasket, c.DilutionInput.DilutionVolumeInfo.Split(' ')[0]));
        Assert.Matches("DilutionVolumeInMl\":574,\"DilutionTemperatureInK\":353.1.*\"AdditionalDripTimeInS\":1,\"GroundCoffee\":65.*\"VolumeInMl\":3000", File.ReadAllText(file));

        // dilution on, with a temperature out of range: refused
        Tap(b.CoffeeMildButton);
        // An out-of-range dilution temperature keeps the dialog open with an error, so it is
        // closed by hand.
        c.DilutionInput.DilutionEnableButton.LeftCommand.Execute(null);
        c.DilutionInput.DilutionTemperature.Value = "150";
        c.RecipeInfoAndNameInput.Name = Unique("Diluted");
        Tap(c.SaveButton);
        Assert.Equal((true, "Dilution input is invalid"), (c.IsOpen, c.ErrorMessage));
        Tap(c.CloseButton);

        Tap(b.TeaBoldButton);
        b.BasicTeaRecipeCreation.RecipeNameInput.Name = tea;
        Tap(b.BasicTeaRecipeCreation.SaveButton);
        Assert.NotNull(Find(b.BasicRecipes, tea));

        // export, delete, import
        Tap(b.ExportButton);
        await Printed(() => { Tap(Find(b.BasicRecipes, coffee)); Tap(b.ExportButton); }, file);
        File.Copy(file, copy);
        // Coffee and tea are both selected and deleted. Only the coffee is imported back from the
        // copy, so the tea must stay absent.
        Tap(b.WasteButton);
        Tap(Find(b.BasicRecipes, coffee));
        Tap(Find(b.BasicRecipes, tea));
        Tap(b.WasteButton);
        Tap(b.DeleteConfirmationSection.DeleteButton);
        Assert.Equal((null, false), (Find(b.BasicRecipes, tea), File.Exists(file)));
        AppFixture.Answer(copy);
        Tap(b.ImportButton);
        Assert.Equal(coffee, Find(b.BasicRecipes, coffee)?.Name);
    }

    [Fact]
    public async Task AdvancedRecipeSavedReopenedAndManaged()
    {
        var a = t.AdvancedMenu;
        var brew = a.BrewInput;
        var save = a.RecipeSaveMenu;
        string name = Unique("Advanced"), category = Unique("A");
        Menu(1);
        (brew.GroundCoffee.Value, brew.BrewVolume.Value, brew.DripTime.Value) = ("60", "2500", "30");
        brew.DilutionBypassSelector.RightCommand.Execute(null);
        brew.VolumeUnitSelectionButton.RightCommand.Execute(null);
        (brew.DilutionBypassVolume.Value, brew.DilutionBypassTemperature.Value) = ("300", "85");
        brew.DilutionBypassModeSelector.LeftCommand.Execute(null);
        Assert.Equal("2", brew.BrewBasketRecommendation);
        (a.BloomingInput.Water.Value, a.BloomToTurbulenceDelay.Delay.Value, a.TurbulenceInput.Pulse.Value, a.DevelopementInput.Flow.Value) = ("400", "20", "3", "10");
        Tap(a.SaveRecipeButton);
        SaveAs(save, name, category);

        // out of range: refused
        brew.GroundCoffee.Value = "99";
        Tap(a.SaveRecipeButton);
        Tap(save.SaveButton);
        Assert.Equal((true, "Input is invalid"), (save.IsOpen, save.ErrorMessage));
        Tap(save.CloseButton);

        // reopened
        Tap(a.EditRecipeButton);
        // The right type button tapped in SaveAs is expected to store the advanced recipe as tea.
        Assert.Equal(RecipeTypes.teaAdvanced, Find(a.RecipeEditMenu.Recipes, name).RecipeModel.RecipeType);
        Tap(Find(a.RecipeEditMenu.Recipes, name));
        Assert.Equal(("60", "2500", "30", true, "300", "85", true, "12%"), (brew.GroundCoffee.Value, brew.BrewVolume.Value, brew.DripTime.Value,
            brew.DilutionBypassSelector.IsRight, brew.DilutionBypassVolume.Value, brew.DilutionBypassTemperature.Value, brew.DilutionBypassModeSelector.IsLeft, brew.DilutionBypassVolumeInfo));
        Assert.Equal(("400", "20", "3", "10"), (a.BloomingInput.Water.Value, a.BloomToTurbulenceDelay.Delay.Value, a.TurbulenceInput.Pulse.Value, a.DevelopementInput.Flow.Value));

        await Manage(a.RecipeEditMenu, () => Tap(a.EditRecipeButton), "Advanced Recipes", name, category);
    }

    [Fact]
    public async Task FreestyleRecipeSavedReopenedAndManaged()
    {
        var fs = t.FreestyleMenu;
        var pulse = fs.PulseInput;
        string name = Unique("Freestyle"), category = Unique("F");
        Menu(2);
        // The first pulse is 900 of water with brewing left on. The second is 300 with a delay of
        // 15 and brewing switched off by the right command.
        pulse.Water.Value = "900";
        Tap(pulse.AddButton);
        pulse.BrewOnOffButton.RightCommand.Execute(null);
        (pulse.Water.Value, pulse.Delay.Value) = ("300", "15");
        Tap(fs.SaveRecipeButton);
        SaveAs(fs.RecipeSaveMenu, name, category);

        // reopened after another pulse and type were chosen
        Tap(pulse.RemoveButton);
        Tap(fs.SaveRecipeButton);
        Tap(fs.RecipeSaveMenu.RecipeInfoInput.LeftRecipeTypeButton);
        Tap(fs.SaveRecipeButton);
        Tap(fs.EditRecipeButton);
        Tap(Find(fs.RecipeEditMenu.Recipes, name));
        Assert.Equal(new[] { RecipeTypes.teaFreestyle, RecipeTypes.teaFreestyle }, new[] { Find(fs.RecipeEditMenu.Recipes, name).RecipeModel.RecipeType, fs.RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType });
        Assert.Equal(new[] { (true, 900.0), (false, 300.0) }, fs.FreestylePulses.Select(p => (p.Pulse.IsBrewing, p.Pulse.Volume)));
        // Selecting the second pulse must load its water, delay and brew-off state back into the
        // pulse input.
        fs.FreestylePulses[1].SelectCommand.Execute(null);
        Assert.Equal(("300", "15", true), (pulse.Water.Value, pulse.Delay.Value, pulse.BrewOnOffButton.IsRight));

        await Manage(fs.RecipeEditMenu, () => Tap(fs.EditRecipeButton), "Freestyle Recipes", name, category);
    }

    [Fact]
    public async Task WaterRecipeSavedReopenedAndManaged()
    {
        var w = t.WaterMenu;
        string name = Unique("Water"), category = Unique("W");
        Menu(3);
        // The water is changed to 250 after saving, so the reopened values must come from the
        // file.
        SaveWater(name, category, "320", "88");
        w.WaterInput.Water.Value = "250";
        Tap(w.EditRecipeButton);
        Tap(Find(w.RecipeEditMenu.Recipes, name));
        Assert.Equal(("320", "88"), (w.WaterInput.Water.Value, w.WaterInput.Temperature.Value));

        await Manage(w.RecipeEditMenu, () => Tap(w.EditRecipeButton), "Water Recipes", name, category);
    }

    [Fact]
    public void UnitsChangeWhatInputsShowAndConvertWhatIsStored()
    {
        var settings = f.App.SettingsViewModel;
        var input = t.WaterMenu.WaterInput;
        Menu(3);
        (input.Water.Value, input.Temperature.Value) = ("250", "92");
        try
        {
            settings.VolumeUnitSelector.RightCommand.Execute(null);
            settings.TemperatueUnitSelector.RightCommand.Execute(null);
            Assert.Equal(("8.45", "oz", "198", "°F"), (input.Water.Value, input.Water.Unit, input.Temperature.Value, input.Temperature.Unit));

            // saved under its default name, which shows the units
            SaveWater("", "Import", "10.5", "190");
            Assert.Contains("\"VolumeInMl\":311", File.ReadAllText(Path.Combine(TestAppData.Directory, "Touch04/Water Recipes/Import/Water 10_52oz 190")));

            // reopened in °F, it shows what was saved
            (input.Water.Value, input.Temperature.Value) = ("5", "150");
            Tap(t.WaterMenu.EditRecipeButton);
            Tap(Find(t.WaterMenu.RecipeEditMenu.Recipes, "Water 10_52oz 190"));
            Assert.Equal(("10.52", "190"), (input.Water.Value, input.Temperature.Value));
        }
        finally
        {
            // The left-hand units are restored even when an assertion fails, because the settings
            // are shared with later tests.
            settings.VolumeUnitSelector.LeftCommand.Execute(null);
            settings.TemperatueUnitSelector.LeftCommand.Execute(null);
        }
    }
}
