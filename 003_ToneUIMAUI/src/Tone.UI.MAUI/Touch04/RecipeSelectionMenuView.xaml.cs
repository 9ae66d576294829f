/*
 * A content view with no logic beyond building its XAML-defined layout.
 */
using Tone.UI.MAUI.Views.Bases.RecipeSelection;
using Tone.UI.MAUI.Views.Touch04.RecipeSelection;

namespace Tone.UI.MAUI.Touch04;

public partial class RecipeSelectionMenuView : ContentView
{
	public RecipeSelectionMenuView()
	{
		// Runs first so that named elements from the markup exist before any use.
		InitializeComponent();
	}
}
