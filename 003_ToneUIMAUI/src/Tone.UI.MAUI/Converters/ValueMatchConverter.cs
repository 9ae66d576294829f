using System.Globalization;

namespace Tone.UI.MAUI;

/// <summary>
/// Gives one value when the bound value equals the given one, another otherwise:
/// the base of the converters that show a selected, enabled, valid or waste button state.
/// </summary>
public abstract class ValueMatchConverter : IValueConverter
{
    private readonly object mMatch;
    private readonly object mMatchValue;
    private readonly object mOtherValue;

    protected ValueMatchConverter(object match, object matchValue, object otherValue)
    {
        mMatch = match;
        mMatchValue = matchValue;
        mOtherValue = otherValue;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Equals(value, mMatch) ? mMatchValue : mOtherValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
