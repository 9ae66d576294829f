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
                return BasicRecipeTypes.Mild;
            case RecipeColorTypes.teaMildBasicRecipe:
                return BasicRecipeTypes.Mild;

            case RecipeColorTypes.coffeeMediumBasicRecipe:
                return BasicRecipeTypes.Medium;
            case RecipeColorTypes.teaMediumBasicRecipe:
                return BasicRecipeTypes.Medium;

            case RecipeColorTypes.coffeeBoldBasicRecipe:
                return BasicRecipeTypes.Bold;
            case RecipeColorTypes.teaBoldBasicRecipe:
                return BasicRecipeTypes.Bold;

            case RecipeColorTypes.coffeeXtraBoldBasicRecipe:
                return BasicRecipeTypes.XtraBold;

            default:
                throw new NotImplementedException();
        }
    }
}
