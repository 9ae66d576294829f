/*
 * Tests that drive the Touch 03 tab through the view models of the app held by the shared fixture,
 * against its simulated machines. Each test taps buttons the way a user would, then checks the
 * outcome in three places: the view models, the simulated machines' slots and parameters, and the
 * recipe and set files under the folders of Touch03PathService. The app and machines live across
 * the whole collection, so a test that selects machines or opens a menu ends by tapping them
 * again. Typed captures what the app writes to the console and hands prompt answers to the
 * fixture.
 */
using System.Collections.ObjectModel;
using Tone.Machine.Simulator;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.UI.MAUI;
using Tone.UI.MAUI.ViewModels.Touch03.MachineMenu;
using static Tone.Tests.UI.AppFixture;

namespace Tone.Tests.UI.Touch03;

/// <summary>
/// The Touch 03 tab's jobs, tapped through the view models the app created.
/// </summary>
[Collection(AppCollection.Name)]
public class Touch03Tests : IDisposable
{
    /// <summary>
    /// Only gives the folders where the app stores sets and recipes, so tests can check the files
    /// the app wrote.
    /// </summary>
    private static readonly Touch03PathService Paths = new Touch03PathService();
    /// <summary>
    /// Holds the shared app and the simulated machines; changes made here are seen by every later
    /// test.
    /// </summary>
    private readonly AppFixture f;

    public Touch03Tests(AppFixture fixture)
    {
        f = fixture;
    }

    // What the tests stored goes again (other tests count the recipes of some categories).
    public void Dispose()
    {
        // Searches every file or folder whose name starts with "T03 " under the parent of the set
        // folder. The list is read before anything is deleted, so an entry may already be gone
        // with its parent folder; the Exists checks skip such entries.
        foreach (var entry in Directory.GetFileSystemEntries(Path.GetDirectoryName(Paths.SetLocation), "T03 *", SearchOption.AllDirectories))
        {
            if (File.Exists(entry)) File.Delete(entry);
            else if (Directory.Exists(entry)) Directory.Delete(entry, true);
        }
    }

    /// <summary>
    /// Read again on each use, so they always follow the fixture's current app.
    /// </summary>
    private Touch03ViewModel T => f.App.Touch03ViewModel;
    private MachineMenuViewModel M => T.MachineMenu;

    [Fact]
    public async Task MachinesAreListedAndOneOrSeveralSelected()
    {
        // In single-select mode, tapping b after a replaces a, so only b stays selected.
        SimulatedMachine a = f.Touch03[0], b = f.Touch03[1];
        await Tap(a, b);
        Assert.Equal(new[] { Vm(b) }, Selected());
        // Switches to multi-select; b stays selected and tapping a adds it.
        M.SelectMultipleMachinesButton.SelectedCommand.Execute(null);
        await Tap(a);
        Assert.Equal(new[] { Vm(a), Vm(b) }.ToHashSet(), Selected().ToHashSet());
        // Switching multi-select off again clears the selection and every IsSelected flag.
        M.SelectMultipleMachinesButton.SelectedCommand.Execute(null);
        Assert.Empty(Selected());
        Assert.False(Vm(a).IsSelected || Vm(b).IsSelected);
    }

    [Fact]
    public async Task TheSelectedMachinesSlotsAndSetNameAreShown()
    {
        var a = f.Touch03[1];
        await Tap(a);
        Assert.Equal(SetName(a), M.MachineRecipes.SetName);
        // A slot shows the machine's recipe name up to '#', one word per line; for example "T03
        // apply 0#…" is shown as "T03\napply\n0".
        Assert.Equal(Enumerable.Range(0, 4).Select(i => a.RecipeName(i).Split('#')[0]), Slots().Select(x => x.Content.Replace('\n', ' ')));
        // Deselects the machine so later tests start with nothing selected.
        await Tap(a);
    }

    [Fact]
    public async Task StoredRecipesAreSentToASlotOfTheSelectedMachines()
    {
        SimulatedMachine a = f.Touch03[0], b = f.Touch03[1];
        var names = new[] { "T03 send proven", "T03 send advanced", "T03 send freestyle" };
        SaveProven(names[0]);
        Save(T.AdvancedMenu, T.AdvancedMenu.SaveAdvancedRecipeMenu, T.AdvancedMenu.BrewInput, names[1], "T03 send");
        Save(T.FreestyleMenu, T.FreestyleMenu.SaveFreestyleRecipeMenu, T.FreestyleMenu.FreestyleBrewInput, names[2], "T03 send");
        M.SelectMultipleMachinesButton.SelectedCommand.Execute(null);
        await Tap(a, b);
        // Slot 0 is left alone; slot i+1 gets the recipe from list i (0 proven, 1 advanced, 2
        // freestyle). Each wait also requires the machine's set name to read empty once single
        // recipes are sent.
        for (int i = 0; i < 3; i++)
        {
            Slots()[i + 1].ClickCommand.Execute(null);
            Pick(i, names[i]);
            await Until(() => new[] { a, b }.All(m => m.RecipeName(i + 1).StartsWith(names[i] + "#") && SetName(m) == ""));
        }
        // Leaving multi-select also deselects both machines.
        M.SelectMultipleMachinesButton.SelectedCommand.Execute(null);
    }

    [Fact]
    public void ASetComposedOfflineIsSavedWithACategoryAndOverwrittenWhenAsked()
    {
        SaveSet("T03 compose");
        // A set is stored as a folder inside a category folder of the same name, holding one file
        // per slot, "T03 compose 0" to "T03 compose 3".
        string set = Path.Combine(Paths.SetLocation, "T03 compose", "T03 compose");
        Assert.Equal(4, Directory.GetFiles(set).Count(x => Path.GetFileName(x).StartsWith("T03 compose ")));
        File.Delete(Path.Combine(set, "T03 compose 1"));
        // The second save finds the proven recipes already there, so it only refills the slots. It
        // then meets the "Set already exists" prompt, and "y" overwrites the set, which brings
        // back the deleted file.
        Assert.Contains("Set already exists", Typed(() => SaveSet("T03 compose"), "y"));
        Assert.True(File.Exists(Path.Combine(set, "T03 compose 1")));
    }

    [Fact]
    public async Task ASavedSetIsAppliedToTheSelectedMachines()
    {
        var a = f.Touch03[0];
        SaveSet("T03 apply");
        await Tap(a);
        M.SelectSetButton.ClickCommand.Execute(null);
        T.SetSelectMenu.Sets.SelectMany(x => x).First(x => x.SetName == "T03 apply").ClickCommand.Execute(null);
        // Waits until the machine reports the set name and all four slots hold "T03 apply 0" to
        // "T03 apply 3".
        await Until(() => SetName(a) == "T03 apply" && Enumerable.Range(0, 4).All(i => a.RecipeName(i).StartsWith($"T03 apply {i}#")));
        Assert.False(T.SetSelectMenu.IsOpen);
        await Tap(a);
    }

    [Fact]
    public void SetsAreReopenedDeletedAndTheirCategoriesCreatedAndDeleted()
    {
        SaveSet("T03 edit");
        var e = T.SetEditMenu;
        Func<SetListItemViewModel> set = () => e.Sets.SelectMany(x => x).First(x => x.SetName == "T03 edit");
        M.EditSetButton.ClickCommand.Execute(null);
        set().ClickCommand.Execute(null);
        // With no machine selected, tapping a set in the edit menu loads it into the slots and
        // closes the menu.
        Assert.Equal(("T03 edit", "T03\nedit\n2", false), (M.MachineRecipes.SetName, Slots()[2].Content, e.IsOpen));

        M.EditSetButton.ClickCommand.Execute(null);
        // The waste button then marks the set and both categories "T03 edit" and "T03 edit 2" for
        // deletion. The second waste tap asks for confirmation, and Delete removes both folders.
        CreateCategory(e, Paths.SetLocation, "T03 edit 2");
        e.WasteButton.ClickCommand.Execute(null);
        set().ClickCommand.Execute(null);
        e.Categories.Where(c => c.CategoryName.StartsWith("T03 edit")).ToList().ForEach(c => c.ClickCommand.Execute(null));
        e.WasteButton.ClickCommand.Execute(null);
        e.DeleteConfirmationSection.DeleteButton.ClickCommand.Execute(null);
        Assert.Empty(Directory.GetDirectories(Paths.SetLocation, "T03 edit*"));
        // Tapping the first menu button twice leaves the machine menu open and the edit menu
        // closed.
        Nav(0);
        Nav(0);
        Assert.True(M.IsOpen && !e.IsOpen);
    }

    [Fact]
    public void ProvenRecipesAreCreatedOverwrittenDeletedExportedAndImported()
    {
        var b = T.BasicMenu;
        Nav(0);
        b.CoffeeXtraBoldButton.SelectedCommand.Execute(null);
        var c = b.BasicCoffeeRecipeCreation;
        // One volume step and a flat filter are stored as 410 ml in a flat vessel under "coffee
        // xtrabold".
        c.VolumeIncreaseButton.ClickCommand.Execute(null);
        c.FlatFilterSelector.SelectedCommand.Execute(null);
        c.RecipeNameInput.Name = "T03 xtra";
        c.SaveButton.ClickCommand.Execute(null);
        var coffee = Load(Paths.BasicRecipeLocation, "coffee xtrabold", "T03 xtra");
        Assert.Equal((RecipeTypes.coffeeXtraBoldBasic, VesselTypes.flat, 410), (coffee.RecipeType, coffee.VesselType, coffee.VolumeInMl));

        var t = b.BasicTeaRecipeCreation;
        foreach (var volume in new[] { "300", "350" })
        {
            b.TeaMediumButton.SelectedCommand.Execute(null);
            (t.VolumeValueInput.Value, t.TemperatureValueInput.Value, t.RecipeNameInput.Name) = (volume, "80", "T03 tea");
            // The first pass saves a new recipe; the second meets "Recipe already exists", and "y"
            // overwrites it with 350 ml.
            Assert.Equal(volume == "350", Typed(() => t.SaveButton.ClickCommand.Execute(null), "y").Contains("Recipe already exists"));
        }
        var tea = Load(Paths.BasicRecipeLocation, "tea medium", "T03 tea");
        // The 80 °C entered is stored in kelvin: 80 + 273.15 gives 353.
        Assert.Equal((RecipeTypes.teaMediumBasic, 350, 353), (tea.RecipeType, tea.VolumeInMl, tea.DataPoints[0].TemperatureInK));

        ExportDeleteImport(b, () => b.BasicRecipes, "T03 tea", Path.Combine(Paths.BasicRecipeLocation, "tea medium"));
        Nav(0);
        Assert.True(M.IsOpen && !b.IsOpen);
    }

    [Fact]
    public void AdvancedRecipesAreCreatedReopenedManagedAndOutOfRangeInputRefused()
    {
        var a = T.AdvancedMenu;
        Nav(1);
        a.BrewInput.TargetWater.Value = "300";
        a.BrewInput.BeverageTypeSelector.TeaButton.SelectedCommand.Execute(null);
        (a.BloomingInput.Water.Value, a.BloomingInput.Temperature.Value, a.BloomingInput.Flow.Value) = ("60", "93", "5.0");
        a.BloomToTurbulenceDelay.Delay.Value = "15";
        (a.TurbulenceInput.Water.Value, a.TurbulenceInput.Pulse.Value) = ("100", "3");
        a.TurbulenceToDevelopementDelay.Delay.Value = "12";
        a.DevelopementInput.Flow.Value = "4.5";
        Save(a, a.SaveAdvancedRecipeMenu, a.BrewInput, "T03 advanced", "T03 advanced");

        // 150 °C is refused. The save menu shows the error and stays open until closed, and
        // nothing is written, so reopening still shows 93.
        a.BloomingInput.Temperature.Value = "150";
        a.SaveRecipeButton.SelectedCommand.Execute(null);
        a.SaveAdvancedRecipeMenu.SaveButton.ClickCommand.Execute(null);
        Assert.Equal("Blooming input is invalid", a.SaveAdvancedRecipeMenu.ErrorMessage);
        a.SaveAdvancedRecipeMenu.CloseButton.ClickCommand.Execute(null);

        Reopen(a, a.RecipeEditMenu.Recipes, "T03 advanced");
        Assert.Equal(("T03 advanced", "300", BeverageTypes.tea, "93", "15", "3", "12", "4.5"), (a.BrewInput.RecipeNameInput, a.BrewInput.TargetWater.Value,
            a.BrewInput.BeverageTypeSelector.SelectedBeverageType, a.BloomingInput.Temperature.Value, a.BloomToTurbulenceDelay.Delay.Value,
            a.TurbulenceInput.Pulse.Value, a.TurbulenceToDevelopementDelay.Delay.Value, a.DevelopementInput.Flow.Value));
        double totalTime = a.BrewInput.TotalTime;
        // Going from a 15 s delay through 99 to 16 must change the total time by exactly 1 s, so
        // only the last value counts.
        a.BloomToTurbulenceDelay.Delay.Value = "99";
        a.BloomToTurbulenceDelay.Delay.Value = "16";
        Assert.Equal(totalTime + 1, a.BrewInput.TotalTime, 1);

        a.EditRecipeButton.ClickCommand.Execute(null);
        CreateCategory(a.RecipeEditMenu, Paths.AdvancedRecipeLocation, "T03 advanced 2");
        // Deleting also removes both "T03 advanced" categories; the import lands in the "Import"
        // folder.
        ExportDeleteImport(a.RecipeEditMenu, () => a.RecipeEditMenu.Recipes, "T03 advanced", Path.Combine(Paths.AdvancedRecipeLocation, "Import"));
        Nav(1);
    }

    [Fact]
    public void FreestyleRecipesArePulsedSavedReopenedAndManaged()
    {
        var s = T.FreestyleMenu;
        var p = s.PulseInput;
        Nav(2);
        s.FreestyleBrewInput.BeverageTypeSelector.CoffeeButton.SelectedCommand.Execute(null);
        p.Water.Value = "120";
        p.AddButton.ClickCommand.Execute(null);
        (p.Water.Value, p.Temperature.Value, p.Flow.Value, p.Delay.Value) = ("80", "90", "6.5", "20");
        // The second pulse is stored as 80 ml, 90 °C, 6.5 and 20 s; the first keeps the other
        // inputs it had when it was added.
        p.AddButton.ClickCommand.Execute(null);
        p.RemoveButton.ClickCommand.Execute(null);
        Save(s, s.SaveFreestyleRecipeMenu, s.FreestyleBrewInput, "T03 freestyle", "T03 freestyle");

        // This unsaved pulse is dropped when the stored recipe is reopened, which holds only the
        // two pulses asserted below.
        p.AddButton.ClickCommand.Execute(null);
        Reopen(s, s.RecipeEditMenu.Recipes, "T03 freestyle");
        Assert.Equal(BeverageTypes.coffee, s.FreestyleBrewInput.BeverageTypeSelector.SelectedBeverageType);
        Assert.Equal(new[] { (120d, 95d, 8d, 0d), (80, 90, 6.5, 20) },
            s.FreestylePulses.Select(x => (x.Pulse.Volume, x.Pulse.Temperature, x.Pulse.Flow, x.Pulse.DelayTime)));

        s.EditRecipeButton.ClickCommand.Execute(null);
        CreateCategory(s.RecipeEditMenu, Paths.FreestyleRecipeLocation, "T03 freestyle 2");
        ExportDeleteImport(s.RecipeEditMenu, () => s.RecipeEditMenu.Recipes, "T03 freestyle", Path.Combine(Paths.FreestyleRecipeLocation, "Import"));
        Nav(2);
    }

    /// <summary>
    /// Index 0 is the basic menu, 1 advanced, 2 freestyle; tapping the open menu's button again
    /// returns to the machine menu.
    /// </summary>
    private void Nav(int menu) => T.MenuNavigation.MenuButtons[menu].SelectedCommand.Execute(null);

    /// <summary>
    /// The path parts are joined; the cast throws when the file is not a Touch 03 recipe.
    /// </summary>
    private static Touch03Recipe Load(params string[] path) => (Touch03Recipe)new Touch03RecipeFileLoader().LoadRecipe(Path.Combine(path));

    /// <summary>
    /// First throws when no list holds the name, so a call can also serve as an assertion.
    /// </summary>
    private static ToneRecipeViewModel Find(ObservableCollection<ToneRecipeViewModel>[] lists, string name) => lists.SelectMany(l => l).First(r => r.Name == name);

    /// <summary>
    /// The buttons match machine slots 0 to 3, the indexes RecipeName takes.
    /// </summary>
    private RecipeSelectionButtonViewModel[] Slots() =>
        new[] { M.MachineRecipes.RecipeButton0, M.MachineRecipes.RecipeButton1, M.MachineRecipes.RecipeButton2, M.MachineRecipes.RecipeButton3 };

    // A saved recipe tapped in the advanced or freestyle edit menu, which loads it into the editor.
    private static void Reopen(dynamic menu, ObservableCollection<ToneRecipeViewModel>[] recipes, string name)
    {
        menu.EditRecipeButton.ClickCommand.Execute(null);
        Find(recipes, name).ClickCommand.Execute(null);
        Assert.False((bool)menu.RecipeEditMenu.IsOpen);
    }

    private static void CreateCategory(dynamic menu, string location, string name)
    {
        menu.CategoryCreateButton.ClickCommand.Execute(null);
        menu.CategoryCreateSection.NameInput.Name = name;
        menu.CategoryCreateSection.SaveButton.ClickCommand.Execute(null);
        // Checked on disk, not in the menu.
        Assert.True(Directory.Exists(Path.Combine(location, name)));
    }

    // Through a menu's footer: the recipe exported (shared) and copied away, deleted (with the menu's categories named
    // like it), then imported from the copy into the folder given.
    private static void ExportDeleteImport(dynamic menu, Func<ObservableCollection<ToneRecipeViewModel>[]> recipes, string name, string imported)
    {
        // Export and waste work in two taps: the first enters selection mode, and the second acts
        // on what was marked.
        WasteButtonViewModel waste = menu.WasteButton, export = menu.ExportButton;
        export.ClickCommand.Execute(null);
        Find(recipes(), name).ClickCommand.Execute(null);
        // The share output is split into trimmed lines, and the first line naming an existing file
        // is taken as the exported file.
        string shared = Typed(() => export.ClickCommand.Execute(null)).Split('\n').Select(x => x.Trim()).First(File.Exists);
        string copy = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
        // Copied away first, because the delete below removes the shared file too.
        File.Copy(shared, copy);

        waste.ClickCommand.Execute(null);
        Find(recipes(), name).ClickCommand.Execute(null);
        // Only the advanced and freestyle menus get their categories marked; the basic menu is not
        // asked to mark any.
        if (menu is not BasicMenuViewModel)
        {
            ((IEnumerable<CategoryTitleBoxViewModel>)menu.Categories).Where(c => c.CategoryName.StartsWith(name)).ToList().ForEach(c => c.ClickCommand.Execute(null));
        }
        waste.ClickCommand.Execute(null);
        menu.DeleteConfirmationSection.DeleteButton.ClickCommand.Execute(null);
        Assert.False(File.Exists(shared));
        Assert.DoesNotContain(recipes().SelectMany(x => x), r => r.Name == name);
        // For a folder such as "…/Import", its parent must hold no folder starting with the recipe
        // name, so the test's categories are gone.
        Assert.Empty(Directory.GetDirectories(Path.GetDirectoryName(imported), name + "*"));

        ClickButtonViewModel import = menu.ImportButton;
        // The copy's path is typed at the import prompt; the imported file must match it byte for
        // byte as text and be listed again.
        Typed(() => import.ClickCommand.Execute(null), copy);
        Assert.Equal(File.ReadAllText(copy), File.ReadAllText(Path.Combine(imported, name)));
        Find(recipes(), name);
    }

    // Four proven recipes picked into the slots with no machine selected, saved as a set in the category of its name.
    private void SaveSet(string name)
    {
        for (int i = 0; i < 4; i++)
        {
            // A second call with the same name reuses the proven recipes already under "coffee
            // mild".
            if (!File.Exists(Path.Combine(Paths.BasicRecipeLocation, "coffee mild", $"{name} {i}"))) SaveProven($"{name} {i}");
            Slots()[i].ClickCommand.Execute(null);
            Pick(0, $"{name} {i}");
        }
        var s = M.SaveSetMenu;
        M.SaveSetButton.ClickCommand.Execute(null);
        s.NameInput.Name = name;
        // The category gets the set's name, and is created when it does not exist yet.
        Choose(s.CategorySelector, name);
        s.SaveButton.ClickCommand.Execute(null);
        // The save menu's error message becomes the failure message when the save does not close
        // the menu.
        Assert.False(s.IsOpen, s.ErrorMessage);
    }

    private void Pick(int list, string name)
    {
        var s = T.RecipeSelectionMenu;
        s.RecipeSelectionNavigation.MenuButtons[list].SelectedCommand.Execute(null);
        // The same index chooses both the navigation button and the matching list; a pick closes
        // the menu.
        Find(new[] { s.BasicRecipeSelection.BasicRecipes, s.AdvancedRecipeSelection.AdvancedRecipes, s.FreestyleRecipeSelection.FreestyleRecipes }[list], name)
            .ClickCommand.Execute(null);
        Assert.False(s.IsOpen);
    }

    private void SaveProven(string name)
    {
        var c = T.BasicMenu.BasicCoffeeRecipeCreation;
        // The recipe is saved with the mild coffee defaults, in the "coffee mild" folder SaveSet
        // checks.
        T.BasicMenu.CoffeeMildButton.SelectedCommand.Execute(null);
        c.RecipeNameInput.Name = name;
        c.SaveButton.ClickCommand.Execute(null);
        Assert.False(c.IsOpen);
    }

    // The advanced or freestyle recipe being edited, named and saved in a category (created when new).
    private static void Save(dynamic menu, dynamic save, dynamic brewInput, string name, string category)
    {
        // The name is set on RecipeNameInput itself, which holds a string here.
        brewInput.RecipeNameInput = name;
        menu.SaveRecipeButton.SelectedCommand.Execute(null);
        Choose(save.CategorySelector, category);
        save.SaveButton.ClickCommand.Execute(null);
        Assert.False((bool)save.IsOpen, (string)save.ErrorMessage);
    }

    private static void Choose(CategorySelectorViewModel selector, string category)
    {
        // An existing category is selected; otherwise the last entry is selected. NewCategory is
        // set in both cases.
        selector.SelectedCategory = selector.Categories.Contains(category) ? category : selector.Categories.Last();
        selector.NewCategory = category;
    }

    // What the app wrote while the user typed the lines at its prompts.
    private static string Typed(Action action, params string[] lines)
    {
        TextWriter console = Console.Out, output = new StringWriter();
        Console.SetOut(output);
        Answer(lines);
        // Console output is process-wide, so it is restored even when the action throws.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Matches on the IP address; this is null until the app has listed the machine, which is why
    /// Tap waits.
    /// </summary>
    private ToneMachineViewModel Vm(SimulatedMachine m) => M.MachineList.Machines.FirstOrDefault(x => x.Model.IpAddress == $"{m.Address}");

    private ToneMachineViewModel[] Selected() => M.MachineList.GetSelectedMachines();

    /// <summary>
    /// Parameter 4 holds the set name length-prefixed: byte 0 is the count of ASCII bytes that
    /// follow, so a 0 count gives "".
    /// </summary>
    private static string SetName(SimulatedMachine m) => System.Text.Encoding.ASCII.GetString(m.Parameter(4), 1, m.Parameter(4)[0]);

    private async Task Tap(params SimulatedMachine[] machines)
    {
        foreach (var m in machines)
        {
            await Until(() => Vm(m) != null);
            // Toggles the machine, so tapping a selected machine deselects it; in single-select
            // mode a tap replaces the selection.
            Vm(m).SelectedCommand.Execute(null);
        }
    }
}
