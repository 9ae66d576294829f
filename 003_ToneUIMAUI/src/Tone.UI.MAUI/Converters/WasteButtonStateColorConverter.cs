/*
 * Colours the waste button by its state: dark grey when idle, blue when active and green when
 * ready.
 */
using System.Globalization;
using Tone.UI.MAUI.Resources.Styles;

namespace Tone.UI.MAUI
{
    public class WasteButtonStateColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((WasteButtonStates)value)
            {
                case WasteButtonStates.idle: return Colors.ToneDarkGrey;
                case WasteButtonStates.active: return Colors.ToneCoolBlue;
                case WasteButtonStates.ready: return Colors.ToneGreen;
                // Unlike the recipe converters, an unknown state throws instead of returning null,
                // so a bad binding fails at once.
                default: throw new Exception("Invalid Wastebutton state passed");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
