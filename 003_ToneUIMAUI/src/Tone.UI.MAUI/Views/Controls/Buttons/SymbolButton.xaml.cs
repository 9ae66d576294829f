/*
 * Builds the SymbolButton control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class SymbolButton : ContentView
{
    public SymbolButton()
    {
        InitializeComponent();
    }
}
