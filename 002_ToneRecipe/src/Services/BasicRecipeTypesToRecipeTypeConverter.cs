/*
 * Maps a beverage and a basic strength level to one of the basic recipe categories. Convert sends
 * coffee to the coffee switch and every other beverage to the tea switch, and each switch returns
 * a fixed category per level. Coffee accepts four levels and tea accepts three. Any level without
 * a case throws NotImplementedException.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Models;

namespace Tone.Recipe.Services
{
    internal class BasicRecipeTypesToRecipeTypeConverter
    {
        public static RecipeTypes Convert(BeverageTypes beverage, BasicRecipeTypes basicRecipeType)
        {
            // Only coffee is tested here, so any other BeverageTypes value is resolved with the
            // tea mapping.
            if (beverage == BeverageTypes.coffee)
            {
                return GetCoffeeCategories(basicRecipeType);
            }
            else
            {
                return GetTeaCategories(basicRecipeType);
            }
        }

        private static RecipeTypes GetCoffeeCategories(BasicRecipeTypes basicRecipeType)
        {
            switch (basicRecipeType)
            {
                case BasicRecipeTypes.mild:
                    return RecipeTypes.coffeeMildBasic;

                case BasicRecipeTypes.medium:
                    return RecipeTypes.coffeeMediumBasic;

                case BasicRecipeTypes.bold:
                    return RecipeTypes.coffeeBoldBasic;

                case BasicRecipeTypes.xtrabold:
                    return RecipeTypes.coffeeXtraBoldBasic;

                default:
                    throw new System.NotImplementedException();
            }
        }

        private static RecipeTypes GetTeaCategories(BasicRecipeTypes basicRecipeType)
        {
            switch (basicRecipeType)
            {
                case BasicRecipeTypes.mild:
                    return RecipeTypes.teaMildBasic;

                case BasicRecipeTypes.medium:
                    return RecipeTypes.teaMediumBasic;

                case BasicRecipeTypes.bold:
                    return RecipeTypes.teaBoldBasic;

                // Tea has no xtrabold case, so Convert(tea, xtrabold) reaches this default and
                // throws.
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
