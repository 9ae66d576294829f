/*
 * Builds the ServiceValueInput control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class ServiceValueInput : ContentView
{
    public ServiceValueInput()
    {
        InitializeComponent();
    }
}
