/*
 * Builds the ToneMachineServiceView from its XAML, with no further logic here.
 */
namespace Tone.UI.MAUI;

public partial class ToneMachineServiceView : ContentView
{
    public ToneMachineServiceView()
    {
        InitializeComponent();
    }
}
