/*
 * Stores freestyle recipes in freely named category directories under RecipeLocation, which is the
 * path service's FreestyleRecipeLocation unless a subclass overrides it. Imported recipe files go
 * into the "Import" category. There is no fixed category list: loading accepts a category only if
 * its directory exists, and storing passes any name on to the saver. RecipeLocation and
 * IsImportedRecipeType are virtual, so a subclass can move the root and change the accepted import
 * types while reusing every other method.
 */
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Freestyle
{
    public class FreestyleRecipeFileManger
    {
        private IRecipeFileSaver mRecipeSaver;
        private IRecipeFileLoader mRecipeLoader;
        /// <summary>
        /// Protected so subclasses can build paths with it alongside RecipeLocation.
        /// </summary>
        protected PathServiceBase mPathService;

        private readonly string defaultCategory = "Import";
        private readonly string titleErrorMessage = "Could not import recipe";

        public FreestyleRecipeFileManger(IRecipeFileLoader recipeLoader, IRecipeFileSaver recipeFileSaver, PathServiceBase pathService)
        {
            mRecipeLoader = recipeLoader;
            mRecipeSaver = recipeFileSaver;
            mPathService = pathService;
            // RecipeLocation is virtual, so this call already uses a subclass override before that
            // subclass's constructor body has run. An override must not depend on fields set in
            // that body.
            System.IO.Directory.CreateDirectory(mPathService.CreatePath(RecipeLocation, defaultCategory));
        }

        protected virtual string RecipeLocation => mPathService.FreestyleRecipeLocation;

        protected virtual bool IsImportedRecipeType(RecipeTypes recipeType)
        {
            // Only coffeeFreestyle and teaFreestyle pass; StoreImportRecipe refuses imports of any
            // other type.
            return recipeType == RecipeTypes.coffeeFreestyle || recipeType == RecipeTypes.teaFreestyle;
        }

        public ToneRecipeInfo[] LoadRecipeInfo(string category)
        {
            var Recipes = LoadRecipesOfCategory(category);
            ToneRecipeInfo[] RecipeInfos = new ToneRecipeInfo[Recipes.Length];
            for (int i = 0; i < Recipes.Length; i++) { RecipeInfos[i] = GetInfoFromRecipe(category, Recipes[i]); }
            return RecipeInfos;
        }

        public ToneRecipe LoadRecipe(ToneRecipeInfo recipeInfo)
        {
            var path = mPathService.CreatePath(RecipeLocation, recipeInfo.Category);
            // The category directory is checked first. A missing category throws this message,
            // while a missing file inside an existing category surfaces as the loader's own error.
            if (Directory.Exists(path)) { return mRecipeLoader.LoadRecipe(mPathService.CreatePath(path, recipeInfo.Name)); }
            throw new Exception("category " + recipeInfo.Category + " does not exist");
        }

        public ToneRecipe[] LoadRecipesOfCategory(string category)
        {
            var path = mPathService.CreatePath(RecipeLocation, category);
            if (Directory.Exists(path)) { return mRecipeLoader.LoadRecipes(path); }
            throw new Exception("category " + category + " does not exist");
        }

        public void StoreRecipe(string category, ToneRecipe recipe)
        {
            var path = mPathService.CreatePath(RecipeLocation, category);
            // There is no existence check here; whether a missing category directory gets created
            // depends on the saver.
            mRecipeSaver.StoreRecipe(path, recipe);
        }

        public void RemoveRecipe(ToneRecipeInfo recipeInfo)
        {
            // Builds RecipeLocation/category/name, for example ".../Freestyle
            // Recipes/Import/Morning".
            File.Delete(mPathService.CreatePath(RecipeLocation, recipeInfo.Category, recipeInfo.Name));
        }

        public void RemoveRecipe(string category, string name)
        {
            File.Delete(mPathService.CreatePath(RecipeLocation, category, name));
        }

        public string GetLocation(ToneRecipeInfo recipeInfo)
        {
            return mPathService.CreatePath(RecipeLocation, recipeInfo.Category, recipeInfo.Name);
        }

        /// <summary>
        /// Both helpers alert the user and rethrow; this catch ends the exception, so the caller
        /// always returns normally.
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

        private ToneRecipe LoadImportRecipe(string filePath)
        {
            try
            {
                ToneRecipe recipe = mRecipeLoader.LoadRecipe(filePath);
                return recipe;
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert(titleErrorMessage, "Invalid recipe file selected", "ok");
                throw new Exception(ex.Message);
            }
        }

        private void StoreImportRecipe(ToneRecipe recipe)
        {
            try
            {
                // The type is checked before storing, so a refused recipe writes nothing, and the
                // message thrown here is what the alert below shows.
                if (!IsImportedRecipeType(recipe.RecipeType)) { throw new Exception("Invalid recipe type"); }
                StoreRecipe(defaultCategory, recipe);
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert(titleErrorMessage, ex.Message, "ok");
                throw new Exception(ex.Message);
            }
        }
    }
}
