/*
 * MAUI content view whose constructor only loads its XAML-declared layout.
 */
namespace Tone.UI.MAUI.Views.Bases.RecipeSelection;

public partial class FreestyleRecipeSelectionView : ContentView
{
	public FreestyleRecipeSelectionView()
	{
		// Builds the XAML controls; named elements are unset before this.
		InitializeComponent();
	}
}
