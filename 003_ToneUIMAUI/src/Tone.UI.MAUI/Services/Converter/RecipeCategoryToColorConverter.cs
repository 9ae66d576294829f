using System;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Models;

namespace Tone.UI.MAUI.Services.Converter
{
    class RecipeCategoryToColorConverter
    {
        public static RecipeColorTypes Convert(RecipeTypes categories)
        {
            switch (categories)
            {
                case RecipeTypes.coffeeMild:
                    return RecipeColorTypes.coffeeMildBasicRecipe;

                case RecipeTypes.coffeeMedium:
                    return RecipeColorTypes.coffeeMediumBasicRecipe;

                case RecipeTypes.coffeeBold:
                    return RecipeColorTypes.coffeeBoldBasicRecipe;

                case RecipeTypes.coffeeXtraBold:
                    return RecipeColorTypes.coffeeXtraBoldBasicRecipe;

                case RecipeTypes.teaMild:
                    return RecipeColorTypes.teaMildBasicRecipe;

                case RecipeTypes.teaMedium:
                    return RecipeColorTypes.teaMediumBasicRecipe;

                case RecipeTypes.teaBold:
                    return RecipeColorTypes.teaBoldBasicRecipe;

                case RecipeTypes.coffeeAdvanced:
                    return RecipeColorTypes.coffeeAdvancedRecipe;

                case RecipeTypes.teaAdvanced:
                    return RecipeColorTypes.teaAdvancedRecipe;

                case RecipeTypes.coffeeFreestyle:
                    return RecipeColorTypes.coffeeFreestyleRecipe;

                case RecipeTypes.teaFreestyle:
                    return RecipeColorTypes.teaFreestyleRecipe;

                case RecipeTypes.water:
                    return RecipeColorTypes.waterRecipe;

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
