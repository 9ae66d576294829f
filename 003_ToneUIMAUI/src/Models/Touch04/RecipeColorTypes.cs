/*
 * Lists the recipe color categories: basic coffee and tea by strength, advanced and freestyle for
 * each beverage, water, and a selected state.
 */
using System.Runtime.CompilerServices;

namespace Tone.UI.MAUI.Models
{
    public enum RecipeColorTypes
    {
        none,
        coffeeMildBasicRecipe,
        coffeeMediumBasicRecipe,
        coffeeBoldBasicRecipe,
        coffeeXtraBoldBasicRecipe,
        teaMildBasicRecipe,
        teaMediumBasicRecipe,
        teaBoldBasicRecipe,
        coffeeAdvancedRecipe,
        teaAdvancedRecipe,
        coffeeFreestyleRecipe,
        teaFreestyleRecipe,
        waterRecipe,
        selectedRecipe
    }
}
