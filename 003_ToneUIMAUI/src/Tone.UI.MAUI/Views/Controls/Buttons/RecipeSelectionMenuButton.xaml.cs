/*
 * Code-behind for a MAUI content view whose constructor only loads its XAML-defined layout.
 */
using Tone.Recipe;

namespace Tone.UI.MAUI;
public partial class RecipeSelectionMenuButton : ContentView
{
	public RecipeSelectionMenuButton()
	{
		InitializeComponent();
	}
}
