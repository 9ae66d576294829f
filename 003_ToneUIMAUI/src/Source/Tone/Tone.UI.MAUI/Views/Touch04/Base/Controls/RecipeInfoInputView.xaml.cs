/*
 * Code-behind for a MAUI content view whose layout is defined in XAML.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class RecipeInfoInputView : ContentView
{
	public RecipeInfoInputView()
	{
		InitializeComponent();
	}
}
