/*
 * Builds the ToneMachineView from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class ToneMachineView : ContentView
{
    public ToneMachineView()
    {
        InitializeComponent();
    }
}
