/*
 * Treats a set as a directory SetLocation/category/setName that holds one file per recipe plus an
 * "index" file listing the recipe names in order. CreateSet validates the set name and the
 * uniqueness of the recipe names, creates the directory, stores each recipe through the saver, and
 * writes the index last. LoadSet reads the index so recipes come back in their stored order, and
 * falls back to the loader's whole-directory read when a file is not found. Only the "Import"
 * category is created up front.
 */
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Services;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Services;

namespace Tone.Recipe.Database.Set
{
    public class SetManager
    {
        private IRecipeFileLoader mRecipeLoader;
        private IRecipeFileSaver mRecipeSaver;
        private PathServiceBase mPathService;

        private readonly string defaultCategory = "Import";

        public SetManager(IRecipeFileLoader recipeLoader, IRecipeFileSaver recipeFileSaver, PathServiceBase pathService)
        {
            mRecipeLoader = recipeLoader;
            mRecipeSaver = recipeFileSaver;
            mPathService = pathService;
            System.IO.Directory.CreateDirectory(mPathService.CreatePath(mPathService.SetLocation, defaultCategory));
        }

        public string[] LoadSets(string category)
        {
            string path = mPathService.CreatePath(mPathService.SetLocation, category);

            // Returns set names, not recipes, sorted by name.
            if (Directory.Exists(path)) { return DirectoryService.GetNameOrderedDirectories(path); }

            throw new Exception("category " + category + " does not exist");
        }

        public ToneRecipe[] LoadSet(string category, string setName)
        {
            string path = mPathService.CreatePath(mPathService.SetLocation, category, setName);

            if (Directory.Exists(path)) { return LoadRecipes(path); }

            throw new Exception("set " + setName + " does not exist");
        }

        public void CreateSet(string category, string setName, ToneRecipe[] recipes)
        {
            // Both checks run before anything is written, so an invalid name or a duplicate recipe
            // name leaves the file system unchanged.
            NameInputValidationService.ValidateNameInput(setName);
            ValidateUniqueRecipeNames(recipes);

            string path = mPathService.CreatePath(mPathService.SetLocation, category, setName);

            // An existing set is never overwritten; a name clash throws NameAlreadyUsedException
            // instead.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);

                foreach (var recipe in recipes) { mRecipeSaver.StoreRecipe(path, recipe); }

                // The index is written after the recipes and lists their names in the order of the
                // array passed in.
                CreateIndexFile(path, recipes);
            }
            else { throw new NameAlreadyUsedException(); }
        }

        public void RemoveSet(string category, string setName)
        {
            string path = mPathService.CreatePath(mPathService.SetLocation, category, setName);

            // A missing set is ignored. The recursive delete also removes the index and any other
            // files in the set.
            if (Directory.Exists(path)) { Directory.Delete(path, true); }
        }

        private ToneRecipe[] LoadRecipes(string path)
        {
            // A FileNotFoundException from the index or from any listed recipe file switches to
            // loading every file in the directory through the loader, in the loader's order.
            try
            {
                string[] recipeNames = ReadIndexFile(path);
                ToneRecipe[] recipes = new ToneRecipe[recipeNames.Length];

                for (int i = 0; i < recipeNames.Length; i++)
                {
                    // Each index line is used as the file name of a recipe inside the set
                    // directory.
                    recipes[i] = mRecipeLoader.LoadRecipe(mPathService.CreatePath(path, recipeNames[i]));
                }

                return recipes;
            }
            catch (FileNotFoundException) { return mRecipeLoader.LoadRecipes(path); }
        }

        private void ValidateUniqueRecipeNames(ToneRecipe[] recipes)
        {
            for (int i = 0; i < recipes.Length; i++)
            {
                // Compares each recipe only with the earlier ones, so names A, B, A throw at the
                // third entry; an empty array passes.
                for (int j = 0; j < i; j++)
                {
                    if (recipes[i].Name == recipes[j].Name)
                    {
                        throw new Exception("Set must contain unique recipe names");
                    }
                }
            }
        }

        private void CreateIndexFile(string path, ToneRecipe[] recipes)
        {
            // FileMode.Create replaces any existing index, and each name goes on its own line.
            var file = new System.IO.FileStream(mPathService.CreatePath(path, "index"), FileMode.Create);
            var writer = new StreamWriter(file);
            foreach (var recipe in recipes) {writer.WriteLine(recipe.Name);}
            writer.Close();
            file.Close();
        }

        private string[] ReadIndexFile(string path)
        {
            var lines = new List<string>();
            var file = new System.IO.FileStream(mPathService.CreatePath(path, "index"), FileMode.Open);
            var reader = new StreamReader(file);
            // Reads until the end of the stream, so the trailing newline from WriteLine adds no
            // empty entry.
            while (!reader.EndOfStream) { lines.Add(reader.ReadLine()); }
            reader.Close();
            file.Close();
            return lines.ToArray();
        }
    }
}
