/*
 * Code-behind for a XAML view whose constructor only loads its markup.
 */
using Tone.UI.MAUI.Views.TouchE.AdvancedMenu.Controls;
using Tone.UI.MAUI.Touch04;

namespace Tone.UI.MAUI.Views.TouchE;

public partial class AdvancedMenuView : ContentView
{
	public AdvancedMenuView()
	{
		// Builds the XAML-declared content; without this call the view stays empty.
		InitializeComponent();
	}
}
