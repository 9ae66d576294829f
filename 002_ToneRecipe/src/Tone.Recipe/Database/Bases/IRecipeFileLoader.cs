/*
 * Declares reading recipes from a location: listing their names, loading all of them, or loading
 * one by file path.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Bases;

public interface IRecipeFileLoader
{
    string[] ListRecipeNames(string location);

    ToneRecipe[] LoadRecipes(string location);

    ToneRecipe LoadRecipe(string filePath);
}
