/*
 * Backs a XAML button view with a bindable Text string kept in TextProperty for bindings; the
 * constructor loads the markup.
 */
namespace Tone.UI.MAUI;

public partial class WideButton : ContentView
{
    public static BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(WideButton));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public WideButton()
    {
        InitializeComponent();
    }
}
