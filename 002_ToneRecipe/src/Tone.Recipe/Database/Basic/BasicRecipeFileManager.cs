/*
 * Manages the fixed list of basic recipe categories, each one a directory under the path service's
 * BasicRecipeLocation, and loads, stores, deletes and imports recipe files there through the
 * injected loader and saver. The constructor creates every category directory up front, so later
 * calls can expect them to exist. Most operations first turn a category into its directory through
 * GetLocationFromCategory, which rejects names outside the fixed list. LoadRecipesOfCategory only
 * checks that the directory exists. Import reads a file, derives its category from the recipe type
 * through BasicRecipeTypeAndCategoryService, and stores it there. Failures go to the user in an
 * alert, not to the caller.
 */
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Basic
{
    public class BasicRecipeFileManager
    {
        private IRecipeFileLoader mRecipeLoader;
        private IRecipeFileSaver mRecipeSaver;
        private PathServiceBase mPathService;

        /// <summary>
        /// These spellings must match BasicRecipeTypeAndCategoryService exactly, because imports
        /// map a recipe type to one of these strings and IsExistingCategory compares with ==, which
        /// is case-sensitive.
        /// </summary>
        private readonly string[] categories = { "coffee mild", "coffee medium", "coffee bold", "coffee xtrabold", "tea mild", "tea medium", "tea bold" };
        private readonly string titleErrorMessage = "Could not import recipe";

        public BasicRecipeFileManager(IRecipeFileLoader recipeLoader, IRecipeFileSaver recipeFileSaver, PathServiceBase pathService)
        {
            mRecipeLoader = recipeLoader;
            mRecipeSaver = recipeFileSaver;
            mPathService = pathService;
            // Directory.CreateDirectory does nothing when the directory already exists, so
            // building this class again leaves existing category directories and their files as
            // they are.
            foreach (var category in categories) { System.IO.Directory.CreateDirectory(GetLocationFromCategory(category)); }
        }

        /// <summary>
        /// Returns the field's array itself, in the order declared above.
        /// </summary>
        public string[] LoadCategories() { return categories; }

        /// <summary>
        /// Loads every recipe in the category and keeps only name, type and the given category for
        /// each. An empty directory yields an empty array; a missing one throws from
        /// LoadRecipesOfCategory.
        /// </summary>
        public ToneRecipeInfo[] LoadRecipeInfo(string category)
        {
            var Recipes = LoadRecipesOfCategory(category);
            ToneRecipeInfo[] RecipeInfos = new ToneRecipeInfo[Recipes.Length];
            for (int i = 0; i < Recipes.Length; i++) { RecipeInfos[i] = GetInfoFromRecipe(category, Recipes[i]); }
            return RecipeInfos;
        }

        public ToneRecipe LoadRecipe(ToneRecipeInfo recipeInfo)
        {
            string directoryPath = GetLocationFromCategory(recipeInfo.Category);
            // The file is addressed as category directory plus recipe name. For example, category
            // "tea mild" and name "Green" give BasicRecipeLocation + "/tea mild/Green".
            return mRecipeLoader.LoadRecipe(mPathService.CreatePath(directoryPath, recipeInfo.Name));
        }

        public ToneRecipe[] LoadRecipesOfCategory(string category)
        {
            // This path is built without checking the category list, so any existing subdirectory
            // of BasicRecipeLocation can be read.
            var path = mPathService.CreatePath(mPathService.BasicRecipeLocation, category);
            if (Directory.Exists(path)) { return mRecipeLoader.LoadRecipes(path); }
            throw new Exception("category " + category + " does not exist");
        }

        public void StoreRecipe(ToneRecipeInfo recipeInfo, ToneRecipe recipe)
        {
            string directoryPath = GetLocationFromCategory(recipeInfo.Category);
            // Only the directory is passed; the saver chooses the file name from the recipe.
            mRecipeSaver.StoreRecipe(directoryPath, recipe);
        }

        public void RemoveRecipe(ToneRecipeInfo recipeInfo)
        {
            string directoryPath = GetLocationFromCategory(recipeInfo.Category);
            // File.Delete does not throw when the file is absent, so removing the same recipe
            // twice succeeds.
            File.Delete(mPathService.CreatePath(directoryPath, recipeInfo.Name));
        }

        public string GetLocation(ToneRecipeInfo recipeInfo)
        {
            string directoryPath = GetLocationFromCategory(recipeInfo.Category);
            return mPathService.CreatePath(directoryPath, recipeInfo.Name);
        }

        /// <summary>
        /// Both helpers already show errors to the user and then rethrow. This catch ends them, so
        /// callers get no exception and cannot tell success from failure.
        /// </summary>
        public void ImportRecipe(string filePath)
        {
            try
            {
                ToneRecipe recipe = LoadImportRecipe(filePath);
                StoreImportRecipe(recipe);
            }
            catch (Exception ex) { }
        }

        private ToneRecipeInfo GetInfoFromRecipe(string category, ToneRecipe recipe) { return new ToneRecipeInfo(recipe.Name, recipe.RecipeType, category); }

        private string GetLocationFromCategory(string category)
        {
            // An unknown category throws before any path is built, so callers that go through here
            // never touch a directory outside the fixed list.
            if (IsExistingCategory(category)) { return mPathService.CreatePath(mPathService.BasicRecipeLocation, category); }
            throw new Exception("not existing category");
        }

        private bool IsExistingCategory(string category)
        {
            foreach (var cat in categories) { if (cat == category) { return true; } }
            return false;
        }

        private string[] LoadRecipeNames(string category)
        {
            var path = GetLocationFromCategory(category);
            return mRecipeLoader.ListRecipeNames(path);
        }

        private ToneRecipe LoadImportRecipe(string filePath)
        {
            try
            {
                ToneRecipe recipe = mRecipeLoader.LoadRecipe(filePath);
                return recipe;
            }
            catch (Exception ex)
            {
                // Shows a fixed text instead of the loader's message, then rethrows carrying only
                // the original message.
                Application.Current.MainPage.DisplayAlert(titleErrorMessage, "Invalid recipe file selected", "ok");
                throw new Exception(ex.Message);
            }
        }

        private void StoreImportRecipe(ToneRecipe recipe)
        {
            try
            {
                // The category comes from the recipe type; for example,
                // RecipeTypes.coffeeBoldBasic maps to "coffee bold". Any non-basic type makes the
                // mapping throw, and the catch below reports it.
                StoreRecipe(new ToneRecipeInfo(recipe.Name, recipe.RecipeType,
                    BasicRecipeTypeAndCategoryService.GetCategoryFromRecipeType(recipe.RecipeType)), recipe);
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert(titleErrorMessage, ex.Message, "ok");
                throw new Exception(ex.Message);
            }
        }
    }

    /// <summary>
    /// Two-way mapping between the basic recipe types and the category strings. Each switch is the
    /// inverse of the other, so a new category needs a case in both and an entry in the categories
    /// array.
    /// </summary>
    public class BasicRecipeTypeAndCategoryService
    {
        public static RecipeTypes GetRecipeTypeFromCategory(string category)
        {
            switch (category)
            {
                case "coffee mild":
                    return RecipeTypes.coffeeMildBasic;
                case "coffee medium":
                    return RecipeTypes.coffeeMediumBasic;
                case "coffee bold":
                    return RecipeTypes.coffeeBoldBasic;
                case "coffee xtrabold":
                    return RecipeTypes.coffeeXtraBoldBasic;
                case "tea mild":
                    return RecipeTypes.teaMildBasic;
                case "tea medium":
                    return RecipeTypes.teaMediumBasic;
                case "tea bold":
                    return RecipeTypes.teaBoldBasic;
                default:
                    // Matching is exact and case-sensitive, so "Coffee Mild" lands here.
                    throw new Exception("invalid category");
            }
        }

        public static string GetCategoryFromRecipeType(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.coffeeMildBasic:
                    return "coffee mild";
                case RecipeTypes.coffeeMediumBasic:
                    return "coffee medium";
                case RecipeTypes.coffeeBoldBasic:
                    return "coffee bold";
                case RecipeTypes.coffeeXtraBoldBasic:
                    return "coffee xtrabold";
                case RecipeTypes.teaMildBasic:
                    return "tea mild";
                case RecipeTypes.teaMediumBasic:
                    return "tea medium";
                case RecipeTypes.teaBoldBasic:
                    return "tea bold";
                default:
                    throw new Exception("invalid recipe type");
            }
        }
    }
}
