/*
 * A reusable MAUI view whose constructor builds its layout from the paired XAML.
 */
namespace Tone.UI.MAUI;

public partial class DelayInput : ContentView
{
    public DelayInput()
    {
        InitializeComponent();
    }
}
