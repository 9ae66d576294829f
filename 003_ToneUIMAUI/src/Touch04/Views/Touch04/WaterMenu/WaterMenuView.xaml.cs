/*
 * Code-behind for a MAUI view whose layout comes from XAML.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class WaterMenuView : ContentView
{
	public WaterMenuView()
	{
		// Builds the XAML layout; named elements exist only after this.
		InitializeComponent();
	}
}
