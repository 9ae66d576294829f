/*
 * Code-behind for a MAUI content view whose layout is defined in XAML.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class MachineRecipesView : ContentView
{
	public MachineRecipesView()
	{
		// Builds the XAML-declared controls; without this call the view renders empty.
		InitializeComponent();
	}
}
