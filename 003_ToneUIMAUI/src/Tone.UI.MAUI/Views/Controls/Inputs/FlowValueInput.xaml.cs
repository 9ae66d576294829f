/*
 * Builds the FlowValueInput control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class FlowValueInput : ContentView
{
    public FlowValueInput()
    {
        InitializeComponent();
    }
}
