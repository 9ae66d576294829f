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
                case RecipeTypes.coffeeMild:
                    return Colors.CoffeeMildBasic;

                case RecipeTypes.coffeeMedium:
                    return Colors.CoffeeMediumBasic;

                case RecipeTypes.coffeeBold:
                    return Colors.CoffeeBoldBasic;

                case RecipeTypes.coffeeXtraBold:
                    return Colors.CoffeeXtraBoldBasic;

                case RecipeTypes.teaMild:
                    return Colors.TeaMildBasic;

                case RecipeTypes.teaMedium:
                    return Colors.TeaMediumBasic;

                case RecipeTypes.teaBold:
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
                    throw new NotImplementedException();
            }
        }
    }
}
