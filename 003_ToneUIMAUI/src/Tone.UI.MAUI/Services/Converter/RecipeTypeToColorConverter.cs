/*
 * Picks the display color for a recipe type from the Colors class in Resources.Styles, with one
 * color for each listed type. Only the twelve listed recipe types have colors.
 * RecipeCategoryToColorConverter maps the same set to enum values.
 */
using System;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Resources.Styles;

namespace Tone.UI.MAUI.Services.Converter
{
    public class RecipeTypeToColorConverter
    {
        public static Microsoft.Maui.Graphics.Color Convert(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.coffeeMildBasic:
                    return Colors.CoffeeMildBasic;

                case RecipeTypes.coffeeMediumBasic:
                    return Colors.CoffeeMediumBasic;

                case RecipeTypes.coffeeBoldBasic:
                    return Colors.CoffeeBoldBasic;

                case RecipeTypes.coffeeXtraBoldBasic:
                    return Colors.CoffeeXtraBoldBasic;

                case RecipeTypes.teaMildBasic:
                    return Colors.TeaMildBasic;

                case RecipeTypes.teaMediumBasic:
                    return Colors.TeaMediumBasic;

                case RecipeTypes.teaBoldBasic:
                    return Colors.TeaBoldBasic;

                case RecipeTypes.coffeeAdvanced:
                    return Colors.CoffeeAdvanced;

                case RecipeTypes.teaAdvanced:
                    return Colors.TeaAdvanced;

                case RecipeTypes.coffeeFreestyle:
                    return Colors.CoffeeFreestyle;

                case RecipeTypes.teaFreestyle:
                    return Colors.TeaFreestyle;

                case RecipeTypes.water:
                    return Colors.Water;

                default:
                    // Unlisted types throw instead of returning a default color, so callers may
                    // only pass one of the twelve handled types.
                    throw new NotImplementedException();
            }
        }
    }
}
