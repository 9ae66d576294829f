/*
 * Code-behind for a MAUI content view whose layout InitializeComponent builds from XAML.
 */
namespace Tone.UI.MAUI;

public partial class RecipeDeleteButton : ContentView
{
	public RecipeDeleteButton()
	{
		InitializeComponent();
	}
}
