/*
 * Declares storing one recipe at a given location.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Bases;

public interface IRecipeFileSaver
{
    void StoreRecipe(string location, ToneRecipe recipe);
}
