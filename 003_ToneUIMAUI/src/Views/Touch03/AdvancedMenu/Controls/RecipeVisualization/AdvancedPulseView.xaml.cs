/*
 * A MAUI content view with no code-behind logic; all of its layout comes from its XAML.
 */
namespace Tone.UI.MAUI;

public partial class AdvancedPulseView : ContentView
{
    public AdvancedPulseView()
    {
        InitializeComponent();
    }
}
