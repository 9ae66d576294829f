/*
 * Stores Touch03 recipes with the shared JSON saver unchanged.
 */
namespace Tone.Recipe.Database.Bases.Touch03
{
    public class Touch03RecipeFileSaver : RecipeFileSaverBase { }
}
