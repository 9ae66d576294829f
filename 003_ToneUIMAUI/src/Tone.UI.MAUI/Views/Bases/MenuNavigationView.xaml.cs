/*
 * Code-behind for a content view whose layout is defined in XAML.
 */
namespace Tone.UI.MAUI.Views.Bases;

public partial class MenuNavigationView : ContentView
{
    public MenuNavigationView()
    {
        // Builds the XAML-declared children; without this call the view stays empty.
        InitializeComponent();
    }
}
