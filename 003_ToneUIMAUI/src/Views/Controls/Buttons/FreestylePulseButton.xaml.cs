/*
 * Builds a MAUI ContentView whose visual content InitializeComponent loads from the paired XAML
 * markup.
 */
namespace Tone.UI.MAUI;
public partial class FreestylePulseButton : ContentView
{
	public FreestylePulseButton()
	{
		InitializeComponent();
	}
}
