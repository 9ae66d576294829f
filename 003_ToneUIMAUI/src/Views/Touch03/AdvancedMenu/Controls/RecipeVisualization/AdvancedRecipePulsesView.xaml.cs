/*
 * A MAUI content view whose constructor only loads the visual tree defined in its XAML.
 */
namespace Tone.UI.MAUI;

public partial class AdvancedRecipePulsesView : ContentView
{
    public AdvancedRecipePulsesView()
    {
        InitializeComponent();
    }
}
