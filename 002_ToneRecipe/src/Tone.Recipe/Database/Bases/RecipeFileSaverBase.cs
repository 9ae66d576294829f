using System.Text.Json;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Bases
{
    /// <summary>
    /// Stores a recipe as a JSON file named by the recipe's name in the given location.
    /// </summary>
    public abstract class RecipeFileSaverBase : IRecipeFileSaver
    {
        public void StoreRecipe(string location, ToneRecipe recipe)
        {
            string filePath = location + "/" + recipe.Name;
            if (File.Exists(filePath)) { throw new NameAlreadyUsedException(); }
            File.WriteAllText(filePath, JsonSerializer.Serialize(recipe, recipe.GetType()));
        }
    }
}
