/*
 * Builds the SettingsView from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class SettingsView : ContentView
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
