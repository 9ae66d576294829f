/*
 * Backs a XAML button view with a bindable Text string kept in TextProperty for bindings; the
 * constructor loads the markup.
 */
namespace Tone.UI.MAUI;

public partial class SmallButton : ContentView
{
    public static BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(SmallButton));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public SmallButton()
    {
        InitializeComponent();
    }
}
