/*
 * Maps a recipe color to its basic recipe strength. Coffee and tea colors of the same strength
 * give the same type.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.UI.MAUI.Models;

namespace Tone.UI.MAUI.Services.Basic;

public class RecipeColorToBasicRecipeTypeConverter
{
    public static BasicRecipeTypes ConvertToBasicRecipeType(RecipeColorTypes recipeColor)
    {
        switch (recipeColor)
        {
            case RecipeColorTypes.coffeeMildBasicRecipe:
                return BasicRecipeTypes.mild;
            case RecipeColorTypes.teaMildBasicRecipe:
                return BasicRecipeTypes.mild;

            case RecipeColorTypes.coffeeMediumBasicRecipe:
                return BasicRecipeTypes.medium;
            case RecipeColorTypes.teaMediumBasicRecipe:
                return BasicRecipeTypes.medium;

            case RecipeColorTypes.coffeeBoldBasicRecipe:
                return BasicRecipeTypes.bold;
            case RecipeColorTypes.teaBoldBasicRecipe:
                return BasicRecipeTypes.bold;

            case RecipeColorTypes.coffeeXtraBoldBasicRecipe:
                // Only the coffee color maps to extra bold.
                return BasicRecipeTypes.xtrabold;

            default:
                // Every color not listed above throws NotImplementedException rather than falling
                // back to a strength.
                throw new NotImplementedException();
        }
    }
}
