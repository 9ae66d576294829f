/*
 * Builds the WasteButton control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class WasteButton : ContentView
{
    public WasteButton()
    {
        InitializeComponent();
    }
}
