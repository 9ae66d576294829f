/*
 * Builds the ValueInputWithoutUnit control from its XAML, with no further logic here.
 */
namespace Tone.UI.MAUI;

public partial class ValueInputWithoutUnit : ContentView
{
    public ValueInputWithoutUnit()
    {
        InitializeComponent();
    }
}
