/*
 * Turns a recipe colour type into the colour that paints that recipe: one per coffee or tea
 * strength, plus advanced, freestyle and water recipes, and a blue highlight for the selected one.
 * It is used for one-way bindings, since converting back throws.
 */
using System;
using System.Globalization;
using Tone.UI.MAUI.Models;
using Tone.UI.MAUI.Resources.Styles;

namespace Tone.UI.MAUI
{
    public class RecipeTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast unboxes the bound value, so a null or a value of another type throws here
            // instead of reaching the default case.
            switch ((RecipeColorTypes)value)
            {
                case RecipeColorTypes.none:
                    // Unlike every other case, this returns the string "transparent" rather than a
                    // member of the Colors class, so the target property must be able to take that
                    // string.
                    return "transparent";
                case RecipeColorTypes.coffeeMildBasicRecipe:
                    return Colors.CoffeeMildBasic;
                case RecipeColorTypes.coffeeMediumBasicRecipe:
                    return Colors.CoffeeMediumBasic;
                case RecipeColorTypes.coffeeBoldBasicRecipe:
                    return Colors.CoffeeBoldBasic;
                case RecipeColorTypes.coffeeXtraBoldBasicRecipe:
                    return Colors.CoffeeXtraBoldBasic;
                case RecipeColorTypes.teaMildBasicRecipe:
                    return Colors.TeaMildBasic;
                case RecipeColorTypes.teaMediumBasicRecipe:
                    return Colors.TeaMediumBasic;
                case RecipeColorTypes.teaBoldBasicRecipe:
                    return Colors.TeaBoldBasic;
                case RecipeColorTypes.coffeeAdvancedRecipe:
                    return Colors.CoffeeAdvanced;
                case RecipeColorTypes.teaAdvancedRecipe:
                    return Colors.TeaAdvanced;
                case RecipeColorTypes.coffeeFreestyleRecipe:
                    return Colors.CoffeeFreestyle;
                case RecipeColorTypes.teaFreestyleRecipe:
                    return Colors.TeaFreestyle;
                case RecipeColorTypes.waterRecipe:
                    return Colors.Water;
                // The selected state uses the same blue that marks active waste buttons and water
                // pulses in the other converters.
                case RecipeColorTypes.selectedRecipe:
                    return Colors.ToneCoolBlue;

                // Enum values with no case here return null instead of throwing, so a newly added
                // recipe type needs its own case to get a colour.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
