namespace Tone.UI.MAUI.Views.TouchE;

/// <summary>
/// This screen already incorporates all the relative layout for all the
/// menus.
/// </summary>
public partial class TouchEView : ContentView
{
	public TouchEView()
	{
		// Builds the XAML layout; named elements stay null until this runs.
		InitializeComponent();
    }
}
