/*
 * Code-behind for a MAUI content view whose layout is declared in XAML.
 */
namespace Tone.UI.MAUI;

public partial class FreestyleMenuView : ContentView
{
    public FreestyleMenuView()
	{
		// Loads the XAML-declared controls; they do not exist before this call.
		InitializeComponent();
	}
}
