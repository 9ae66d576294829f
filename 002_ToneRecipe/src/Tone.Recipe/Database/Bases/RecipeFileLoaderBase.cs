using System.Text.Json;
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Bases
{
    /// <summary>
    /// Reads recipes stored as JSON files, one file per recipe named by the recipe's name.
    /// The machine specific loaders hand the read values to their model's constructor.
    /// </summary>
    public abstract class RecipeFileLoaderBase : IRecipeFileLoader
    {
        public string[] ListRecipeNames(string location)
        {
            return Directory.GetFiles(location).Select(file => Path.GetFileName(file)).Order().ToArray();
        }

        public ToneRecipe[] LoadRecipes(string location)
        {
            return ListRecipeNames(location).Select(name => LoadRecipe(location + "/" + name)).ToArray();
        }

        public ToneRecipe LoadRecipe(string filePath)
        {
            using var document = JsonDocument.Parse(File.ReadAllText(filePath));
            return ReadRecipe(document.RootElement);
        }

        protected abstract ToneRecipe ReadRecipe(JsonElement recipe);

        protected static T Read<T>(JsonElement recipe, string name)
        {
            return recipe.GetProperty(name).Deserialize<T>();
        }
    }
}
