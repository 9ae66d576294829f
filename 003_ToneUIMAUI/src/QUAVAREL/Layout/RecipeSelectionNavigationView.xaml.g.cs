namespace Landarel.UI.MAUI.Views.Bases.RecipeSelection;

public partial class RecipeSelectionNavigationView : ContentView
{
	public RecipeSelectionNavigationView()
	{
		InitializeComponent();
	}
}
