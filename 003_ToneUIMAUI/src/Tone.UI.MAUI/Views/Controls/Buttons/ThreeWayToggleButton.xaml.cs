/*
 * Backs a XAML three-segment toggle view with four bindable double widths: the total, and one each
 * for the left, middle and right segments. Each CLR property only reads and writes its
 * BindableProperty, so XAML, bindings and code all share one stored value. No default value is
 * given, so each width reads 0 until it is set.
 */
namespace Tone.UI.MAUI;

public partial class ThreeWayToggleButton : ContentView
{
    public static BindableProperty TotalWidthProperty =
        BindableProperty.Create(nameof(TotalWidth), typeof(double), typeof(ThreeWayToggleButton));

    public static BindableProperty LeftSegmentWidthProperty =
        BindableProperty.Create(nameof(LeftSegmentWidth), typeof(double), typeof(ThreeWayToggleButton));

    public static BindableProperty MiddleSegmentWidthProperty =
        BindableProperty.Create(nameof(MiddleSegmentWidth), typeof(double), typeof(ThreeWayToggleButton));

    public static BindableProperty RightSegmentWidthProperty =
        BindableProperty.Create(nameof(RightSegmentWidth), typeof(double), typeof(ThreeWayToggleButton));

    public double TotalWidth
    {
        get => (double)GetValue(TotalWidthProperty);
        set => SetValue(TotalWidthProperty, value);
    }

    public double LeftSegmentWidth
    {
        get => (double)GetValue(LeftSegmentWidthProperty);
        set => SetValue(LeftSegmentWidthProperty, value);
    }

    public double MiddleSegmentWidth
    {
        get => (double)GetValue(MiddleSegmentWidthProperty);
        set => SetValue(MiddleSegmentWidthProperty, value);
    }

    public double RightSegmentWidth
    {
        get => (double)GetValue(RightSegmentWidthProperty);
        set => SetValue(RightSegmentWidthProperty, value);
    }

    /// <summary>
    /// InitializeComponent is generated from the matching XAML file and builds the view's content,
    /// so the constructor must call it before the view is used.
    /// </summary>
    public ThreeWayToggleButton()
    {
        InitializeComponent();
    }
}
