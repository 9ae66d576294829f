/*
 * Maps an advanced-recipe pulse type to the colour a view draws it with, for one-way bindings
 * only, since converting back throws.
 */
using System.Globalization;
using Tone.UI.MAUI.Resources.Styles;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;

namespace Tone.UI.MAUI;

public class AdvancedRecipePulseColorConverter: IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing throws if the bound value is null or not a pulse type, while an enum value with
        // no case returns null.
        switch ((AdvancedRecipePulseType)value)
        {
            case AdvancedRecipePulseType.bloom:
                return Colors.CoffeeMediumBasic;
            case AdvancedRecipePulseType.turbulence:
                return Colors.CoffeeBoldBasic;
            case AdvancedRecipePulseType.developement:
                return Colors.ToneMediumGrey;
            case AdvancedRecipePulseType.delay:
                return Colors.ToneDarkGrey;
            // A delay pulse that carries water gets the same blue as a water pulse, so the two
            // look alike.
            case AdvancedRecipePulseType.delayWater:
                return Colors.ToneCoolBlue;
            case AdvancedRecipePulseType.water:
                return Colors.ToneCoolBlue;
            default:
                return null;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
