// Stand-in for Microsoft.Maui.Controls.IValueConverter: the converter interface bindings call.
using System.Globalization;

namespace Microsoft.Maui.Controls
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
