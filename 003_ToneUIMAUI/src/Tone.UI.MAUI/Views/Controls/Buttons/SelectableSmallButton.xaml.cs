/*
 * Backs a XAML button view with a bindable Text string held in TextProperty, so XAML bindings can
 * set it; the constructor loads the markup.
 */
namespace Tone.UI.MAUI;

public partial class SelectableSmallButton : ContentView
{
    public static BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(SelectableSmallButton));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public SelectableSmallButton()
    {
        InitializeComponent();
    }
}
