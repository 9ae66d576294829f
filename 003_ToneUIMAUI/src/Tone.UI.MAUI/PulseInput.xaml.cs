/*
 * Code-behind for a MAUI content view that only builds its XAML layout.
 */
namespace Tone.UI.MAUI;

public partial class PulseInput : ContentView
{
	public PulseInput()
	{
		// Builds the XAML-declared children, so members set up later can use them.
		InitializeComponent();
	}
}
