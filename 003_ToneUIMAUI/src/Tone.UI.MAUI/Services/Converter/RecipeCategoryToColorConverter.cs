/*
 * Maps each recipe type to its RecipeColorTypes value, one to one, for the twelve recipe types
 * listed. It handles the same twelve types as RecipeTypeToColorConverter, which returns Maui
 * colors instead of enum values. A recipe type with no case here makes Convert throw.
 */
using System;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Models;

namespace Tone.UI.MAUI.Services.Converter
{
    class RecipeCategoryToColorConverter
    {
        /// <summary>
        /// Pure lookup with no state, so each call is independent of earlier calls.
        /// </summary>
        public static RecipeColorTypes Convert(RecipeTypes categories)
        {
            switch (categories)
            {
                case RecipeTypes.coffeeMildBasic:
                    return RecipeColorTypes.coffeeMildBasicRecipe;

                case RecipeTypes.coffeeMediumBasic:
                    return RecipeColorTypes.coffeeMediumBasicRecipe;

                case RecipeTypes.coffeeBoldBasic:
                    return RecipeColorTypes.coffeeBoldBasicRecipe;

                case RecipeTypes.coffeeXtraBoldBasic:
                    return RecipeColorTypes.coffeeXtraBoldBasicRecipe;

                case RecipeTypes.teaMildBasic:
                    return RecipeColorTypes.teaMildBasicRecipe;

                case RecipeTypes.teaMediumBasic:
                    return RecipeColorTypes.teaMediumBasicRecipe;

                case RecipeTypes.teaBoldBasic:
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
                    // Any RecipeTypes value without a case throws NotImplementedException; there
                    // is no fallback color type.
                    throw new NotImplementedException();
            }
        }
    }
}
