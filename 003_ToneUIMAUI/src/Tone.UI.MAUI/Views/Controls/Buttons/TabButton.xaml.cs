/*
 * Builds the TabButton control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class TabButton : ContentView
{
    public TabButton()
    {
        InitializeComponent();
    }
}
