/*
 * Code-behind of the view; InitializeComponent loads its XAML layout.
 */
namespace Tone.UI.MAUI;

public partial class BrewInputView : ContentView
{
    public BrewInputView()
    {
        InitializeComponent();
    }
}
