/*
 * Exposes two text labels and three size values as bindable properties, so a page can set or bind
 * them. Each wrapper reads through GetValue; when code assigns it, it skips equal values, then
 * calls SetValue and raises a change notification.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Views.Service.Touch04.Controls;

public partial class TwoWayToggleButton :
    ContentView
{
    public TwoWayToggleButton()
    {
        // Loads the paired markup, so it must run before any element defined there is used.
        InitializeComponent();
    }

    /// <summary>
    /// No default is given, so an unset label reads as null.
    /// </summary>
    public static BindableProperty LeftContentProperty =
        BindableProperty.Create(
            nameof(LeftContent),
            typeof(string),
            typeof(TwoWayToggleButton));

    public static BindableProperty RightContentProperty =
        BindableProperty.Create(
            nameof(RightContent),
            typeof(string),
            typeof(TwoWayToggleButton));

    public string LeftContent
    {
        get => (string)GetValue(LeftContentProperty);
        set
        {
            // Bindings and XAML attributes write through SetValue directly, so this check and the
            // notification only run when code assigns the property.
            if (LeftContent == value)
                return;

            SetValue(
                LeftContentProperty,
                value);

            // With no argument, the notification is named after the calling member, LeftContent.
            OnPropertyChanged();
        }
    }

    public string RightContent
    {
        get => (string)GetValue(RightContentProperty);
        set
        {
            if (RightContent == value)
                return;

            SetValue(
                RightContentProperty,
                value);

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// No default is given, so an unset size reads as 0.0.
    /// </summary>
    public static BindableProperty TotalWidthProperty =
        BindableProperty.Create(
            nameof(TotalWidth),
            typeof(double),
            typeof(TwoWayToggleButton));

    public static BindableProperty TotalHeightProperty =
        BindableProperty.Create(
            nameof(TotalHeight),
            typeof(double),
            typeof(TwoWayToggleButton));

    public static BindableProperty SegmentWidthProperty =
        BindableProperty.Create(
           nameof(SegmentWidth),
           typeof(double),
           typeof(TwoWayToggleButton));

    public double TotalWidth
    {
        get => (double)GetValue(TotalWidthProperty);
        set
        {
            // Exact double comparison: NaN never equals itself, so assigning NaN always reaches
            // SetValue.
            if (TotalWidth == value)
                return;

            SetValue(
                TotalWidthProperty,
                value);

            OnPropertyChanged();
        }
    }

    public double TotalHeight
    {
        get => (double)GetValue(TotalHeightProperty);
        set
        {
            if (TotalHeight == value)
                return;

            SetValue(
                TotalHeightProperty,
                value);

            OnPropertyChanged();
        }
    }

    public double SegmentWidth
    {
        get => (double)GetValue(SegmentWidthProperty);
        set
        {
            if (SegmentWidth == value)
                return;

            SetValue(
                SegmentWidthProperty,
                value);

            OnPropertyChanged();
        }
    }
}
