/*
 * Content view whose controls are defined in compiled XAML.
 */
using Tone.UI.MAUI.Touch04;

namespace Tone.UI.MAUI.Touch04;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FreestyleBrewInputView : ContentView
{
    public FreestyleBrewInputView()
    {
        // Builds the XAML-declared controls.
        InitializeComponent();
    }
}
