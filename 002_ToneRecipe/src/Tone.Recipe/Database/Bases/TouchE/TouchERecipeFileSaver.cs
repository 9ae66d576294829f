/*
 * Stores TouchE recipes just as RecipeFileSaverBase does: JSON, named by recipe, never
 * overwriting.
 */
namespace Tone.Recipe.Database.Bases.TouchE
{
    public class TouchERecipeFileSaver : RecipeFileSaverBase { }
}
