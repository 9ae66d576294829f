/*
 * Stores Touch04 recipes with the shared JSON saver unchanged.
 */
namespace Tone.Recipe.Database.Bases.Touch04
{
    public class Touch04RecipeFileSaver : RecipeFileSaverBase { }
}
