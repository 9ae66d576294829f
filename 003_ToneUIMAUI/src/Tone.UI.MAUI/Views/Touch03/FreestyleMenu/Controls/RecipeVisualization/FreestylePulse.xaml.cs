
namespace Tone.UI.MAUI;

public partial class FreestylePulse : ContentView
{
    /// <summary>
    /// Visualization of avaiable pulses.
    /// </summary>
	public FreestylePulse()
	{
		// Builds the XAML-declared visual tree; named elements are null before this call.
		InitializeComponent();
    }
}
