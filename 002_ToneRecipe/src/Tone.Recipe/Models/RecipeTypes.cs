/*
 * Recipe kinds numbered 1 to 12. No member is 0, so a default value matches no name.
 */
namespace Tone.Recipe.Models;

public enum RecipeTypes
{
    coffeeMildBasic = 1,
    coffeeMediumBasic = 2,
    coffeeBoldBasic = 3,
    coffeeXtraBoldBasic = 4,
    teaMildBasic = 5,
    teaMediumBasic = 6,
    teaBoldBasic = 7,
    coffeeAdvanced = 8,
    teaAdvanced = 9,
    coffeeFreestyle = 10,
    teaFreestyle = 11,
    water = 12
}
