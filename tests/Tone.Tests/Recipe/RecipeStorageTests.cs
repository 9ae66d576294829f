/*
 * Stores recipes through the file managers and reads them back: advanced, freestyle, water and
 * basic recipes, for each machine model. It also checks categories, import and sets.
 * StoreListLoadRemove is the common round trip: create a category, store, list, load and remove.
 * Its manager is dynamic, so one helper can drive the different manager classes through their
 * shared method names. Folders come from the path services; the category and export tests work
 * under TestAppData.Directory.
 */
using Tone.Recipe.Creation.Water.Touch04;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Database.Bases.Touch04;
using Tone.Recipe.Database.Bases.TouchE;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Database.Set;
using Tone.Recipe.Database.Water;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Models.Touch04;
using Advanced03 = Tone.Recipe.Creation.Advanced.Touch03;
using Advanced04 = Tone.Recipe.Creation.Advanced.Touch04;
using AdvancedE = Tone.Recipe.Creation.Advanced.TouchE;
using Freestyle04 = Tone.Recipe.Creation.Freestyle.Touch04;

namespace Tone.Tests.Recipe
{
    /// <summary>Recipes, categories and sets stored as files under the app data folder, as the menus store them.</summary>
    public class RecipeStorageTests
    {
        /// <summary>
        /// Shared path services; their locations choose the folder each kind of recipe is stored
        /// in.
        /// </summary>
        private static readonly Touch03PathService touch03 = new Touch03PathService();
        private static readonly Touch04PathService touch04 = new Touch04PathService();

        /// <summary>
        /// A 300 ml Touch03 recipe with three phases of 50, 150 and 100 ml. The last phase's fourth
        /// and sixth arguments (2 and 10) come back as pulses and phase delay.
        /// </summary>
        private static Touch03Recipe Touch03Advanced(string name) => new Advanced03.AdvancedRecipeCreator().CreateRecipe(new Advanced03.AdvancedRecipeInputModel(
            name, RecipeTypes.coffeeAdvanced, "", 300, BeverageTypes.coffee, new Advanced03.AdvancedRecipePhaseInputModel(50, 93, 5),
            new Advanced03.AdvancedRecipePhaseInputModel(150, 93, 5, 3, 5), new Advanced03.AdvancedRecipePhaseInputModel(100, 92, 5, 2, 5, 10)));

        /// <summary>
        /// A 1000 ml Touch04 tea recipe with phases of 100, 500 and 400 ml.
        /// </summary>
        private static Touch04Recipe Touch04Advanced(string name) => new Advanced04.AdvancedRecipeCreator().CreateRecipe(new Advanced04.AdvancedRecipeInputModel(
            name, RecipeTypes.teaAdvanced, "", 60, 1000, 30, 200, DilutionModes.after, 85, 0, DilutionModes.none, 0,
            new Advanced04.AdvancedRecipePhaseInputModel(100, 93, 10), new Advanced04.AdvancedRecipePhaseInputModel(500, 93, 10, 2, 10),
            new Advanced04.AdvancedRecipePhaseInputModel(400, 90, 8, 2, 10)));

        /// <summary>Stores the recipe in a new user category, lists and loads it back, then removes it.</summary>
        private static ToneRecipe StoreListLoadRemove(dynamic manager, string location, ToneRecipe recipe)
        {
            // location must be the folder this manager uses for its recipe kind, or the new
            // category is not the one LoadRecipeInfo reads.
            new CategoryManager(location).CreateCategory("Mine");
            manager.StoreRecipe("Mine", recipe);
            // The casts are needed because manager is dynamic; exactly one info must be listed.
            ToneRecipeInfo info = Assert.Single((ToneRecipeInfo[])manager.LoadRecipeInfo("Mine"));
            ToneRecipe loaded = manager.LoadRecipe(info);
            manager.RemoveRecipe(info);

            Assert.Equivalent(new ToneRecipeInfo(recipe.Name, recipe.RecipeType, "Mine"), info);
            // strict equivalence requires every property of the loaded recipe to match the stored
            // one.
            Assert.Equivalent(recipe, loaded, strict: true);
            // After removal the category lists nothing.
            Assert.Empty((ToneRecipeInfo[])manager.LoadRecipeInfo("Mine"));
            return loaded;
        }

        [Fact]
        public void Touch03AdvancedRecipeIsStoredAndLoadsBackIntoTheEditorWithThePhasesTheMachineKnows()
        {
            var manager = new AdvancedRecipeFileManger(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), touch03);
            var loaded = (Touch03Recipe)StoreListLoadRemove(manager, touch03.AdvancedRecipeLocation, Touch03Advanced("Pulses"));

            // Rebuilds the editor's input from the stored data points; its development phase must
            // match the third phase given at creation.
            var development = Tone.Recipe.Services.Touch03.AdvancedRecipeLoadService.LoadRecipeInput(loaded).DevelopementInput;

            // Distinct keeps first-seen order, so the phases must appear as bloom, turbulence,
            // extraction.
            Assert.Equal(new[] { "bloom", "turbulence", "extraction" }, loaded.DataPoints.Select(p => p.Phase).Distinct());
            Assert.Equal((100, 2, 10), (development.Volume, development.Pulses, development.PhaseDelay));
        }

        [Fact]
        public void Touch04AdvancedRecipeIsStored()
        {
            StoreListLoadRemove(new AdvancedRecipeFileManger(new Touch04RecipeFileLoader(), new Touch04RecipeFileSaver(), touch04),
                touch04.AdvancedRecipeLocation, Touch04Advanced("Tea"));
        }

        [Fact]
        public void TouchEAdvancedRecipeIsStored()
        {
            var paths = new TouchEPathService();
            var recipe = new AdvancedE.AdvancedRecipeCreator().CreateRecipe(new AdvancedE.AdvancedRecipeInputModel("Espresso", RecipeTypes.coffeeAdvanced, 40, 365, 4, 2, 9, 2, 10, 6, 3));

            StoreListLoadRemove(new AdvancedRecipeFileManger(new TouchERecipeFileLoader(), new TouchERecipeFileSaver(), paths), paths.AdvancedRecipeLocation, recipe);
        }

        [Fact]
        public void Touch04FreestyleRecipeIsStored()
        {
            // Two freestyle pulses of 600 and 400 ml.
            var recipe = new Freestyle04.FreestyleRecipeCreator().CreateRecipe(new Freestyle04.FreestyleRecipeInputModel("Free", RecipeTypes.coffeeFreestyle, "", 60, 1000, 0,
                new[] { new Freestyle04.FreestylePulseInputModel(true, 600, 93, 10, 0), new Freestyle04.FreestylePulseInputModel(false, 400, 80, 10, 5) }));

            // Freestyle recipes have their own manager and folder.
            StoreListLoadRemove(new FreestyleRecipeFileManger(new Touch04RecipeFileLoader(), new Touch04RecipeFileSaver(), touch04), touch04.FreestyleRecipeLocation, recipe);

            // a pulse without flow would never end
            Assert.StartsWith("Pulse 2 is invalid", Assert.Throws<Exception>(() => new Freestyle04.FreestyleRecipeCreator().CreateRecipe(new Freestyle04.FreestyleRecipeInputModel("Free", RecipeTypes.coffeeFreestyle, "", 60, 1000, 0,
                new[] { new Freestyle04.FreestylePulseInputModel(true, 600, 93, 10, 0), new Freestyle04.FreestylePulseInputModel(false, 400, 80, 0, 5) }))).Message);
        }

        [Fact]
        public void WaterRecipeIsCreatedStoredAndReadBackByTheWaterMenu()
        {
            // A 320 ml water recipe at 85.5 °C.
            var recipe = new WaterRecipeCreator().CreateRecipe(new WaterRecipeInputModel("Hot", 320, 85.5));

            var loaded = (Touch04Recipe)StoreListLoadRemove(new WaterRecipeFileManger(new Touch04RecipeFileLoader(), new Touch04RecipeFileSaver(), touch04), touch04.WaterRecipeLocation, recipe);

            // Temperature is stored in kelvin: 85.5 + 273.15 = 358.65 K, which converts back to
            // 85.5 after rounding to one decimal.
            Assert.Equal((RecipeTypes.water, 320, 85.5), (loaded.RecipeType, loaded.VolumeInMl, Math.Round(loaded.DataPoints[0].TemperatureInK - 273.15, 1)));
            Assert.Equal(320, loaded.DataPoints.Sum(p => p.TimeInS * p.FlowInMlPerS), 3);
            // 5000 ml must be refused.
            Assert.ThrowsAny<Exception>(() => new WaterRecipeCreator().CreateRecipe(new WaterRecipeInputModel("Hot", 5000, 85)));
        }

        [Fact]
        public void BasicRecipeIsStoredOnceUnderItsTypesCategory()
        {
            // The basic manager stores by ToneRecipeInfo, whose category is the recipe type's
            // category name.
            var manager = new BasicRecipeFileManager(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), touch03);
            var recipe = new Tone.Recipe.Creation.Basic.Touch03.BasicRecipeCreator().CreateRecipe(
                new Tone.Recipe.Creation.Basic.Touch03.Coffee.BasicCoffeeRecipeInputModel("Morning", RecipeTypes.coffeeXtraBoldBasic, "coffee xtrabold", 300, VesselTypes.flat));
            var info = new ToneRecipeInfo(recipe.Name, recipe.RecipeType, "coffee xtrabold");

            manager.StoreRecipe(info, recipe);
            // Storing the same info a second time throws NameAlreadyUsedException.
            Assert.Throws<NameAlreadyUsedException>(() => manager.StoreRecipe(info, recipe));
            Assert.Equivalent(info, Assert.Single(manager.LoadRecipeInfo(info.Category)));
            Assert.Equivalent(recipe, manager.LoadRecipe(info), strict: true);
            manager.RemoveRecipe(info);

            Assert.Empty(manager.LoadRecipeInfo(info.Category));
        }

        [Fact]
        public void MachineRecipeNamedLikeABasicCategoryGetsThatCategorysType()
        {
            foreach (var category in new BasicRecipeFileManager(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), touch03).LoadCategories())
            {
                // For every basic category, the type derived from the category must equal the type
                // the Touch03 name service gives for that name.
                Assert.Equal(BasicRecipeTypeAndCategoryService.GetRecipeTypeFromCategory(category), Tone.Recipe.Services.Touch03.RecipeNameAndTypeService.GetType(category));
            }
        }

        [Fact]
        public void ExportedRecipeFileIsImportedIntoTheImportCategory()
        {
            var manager = new AdvancedRecipeFileManger(new Touch04RecipeFileLoader(), new Touch04RecipeFileSaver(), touch04);
            new CategoryManager(touch04.AdvancedRecipeLocation).CreateCategory("Export");
            manager.StoreRecipe("Export", Touch04Advanced("Shared"));
            string exported = Path.Combine(TestAppData.Directory, "shared recipe");
            // The stored file is copied out under a plain file name, as an exported recipe would
            // be.
            File.Copy(manager.GetLocation(new ToneRecipeInfo("Shared", RecipeTypes.teaAdvanced, "Export")), exported);

            manager.ImportRecipe(exported);

            // Import keeps name and type and puts the recipe in the "Import" category.
            Assert.Equivalent(new ToneRecipeInfo("Shared", RecipeTypes.teaAdvanced, "Import"), Assert.Single(manager.LoadRecipeInfo("Import")));
        }

        [Fact]
        public void CategoriesAreCreatedListedAndRemovedAndRefusedWhenInvalidTakenOrTooMany()
        {
            var categories = new CategoryManager(Path.Combine(TestAppData.Directory, "Categories"));
            // Exactly MaxCategories names, so one more must be refused.
            var names = Enumerable.Range(1, categories.MaxCategories).Select(i => "Category " + i).ToArray();

            foreach (var name in names) { categories.CreateCategory(name); }
            Assert.Equal(names, categories.LoadCategories().Order());
            // A '#' makes the name invalid, a taken name reports "exists", and going past the
            // limit names the limit in the message.
            Assert.Contains("invalid", Assert.ThrowsAny<Exception>(() => categories.CreateCategory("a#b")).Message);
            Assert.Contains("exists", Assert.ThrowsAny<Exception>(() => categories.CreateCategory("Category 1")).Message);
            Assert.Contains(categories.MaxCategories.ToString(), Assert.ThrowsAny<Exception>(() => categories.CreateCategory("One more")).Message);
            categories.RemoveCategory("Category 1");

            // Removing a category frees its name from the listing.
            Assert.Equal(names.Skip(1), categories.LoadCategories().Order());
        }

        [Fact]
        public void SetIsSavedAndLoadedInItsOrderAndSetsAreListedByName()
        {
            var manager = new SetManager(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), touch03);
            var recipes = new[] { Touch03Advanced("Second"), Touch03Advanced("First") };

            var names = new[] { "Afternoon", "Brunch", "Guests", "Monday", "Weekend" };

            // Sets are created in reverse name order, so the sorted result below shows LoadSets
            // lists by name, not by creation order.
            foreach (var name in names.Reverse()) { manager.CreateSet("Import", name, recipes); }

            Assert.Equal(names, manager.LoadSets("Import"));
            // LoadSet keeps the order the recipes were saved in ("Second" before "First").
            Assert.Equivalent(recipes, manager.LoadSet("Import", "Weekend"), strict: true);
        }
    }
}
