
namespace Tone.UI.MAUI;

/// <summary>
/// View of the freestyle recipes create menu.
/// </summary>
public partial class SaveFreestyleRecipeMenuView : ContentView
{
	/// <summary>
	/// Creates an instance.
	/// </summary>
	public SaveFreestyleRecipeMenuView()
	{
		// Loads the XAML layout; named elements stay null until this runs.
		InitializeComponent();
	}
}
