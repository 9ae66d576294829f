
/*
 * Code-behind for a content view whose layout is defined entirely in XAML.
 */
namespace Tone.UI.MAUI;

public partial class BasicTeaRecipeCreationView : ContentView	
{
	public BasicTeaRecipeCreationView()
	{
		// Builds the controls declared in the paired XAML; without it the view stays empty.
		InitializeComponent();
	}
}
