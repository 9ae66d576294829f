/*
 * Code-behind for a MAUI content view whose only logic is loading its XAML layout.
 */
namespace Tone.UI.MAUI.Views.Bases.RecipeSelection;

public partial class RecipeSelectionNavigationView : ContentView
{
	public RecipeSelectionNavigationView()
	{
		// Builds the elements declared in the paired XAML; named elements stay null until this
		// runs.
		InitializeComponent();
	}
}
