/*
 * Code-behind for a content view whose layout is declared in XAML.
 */
using Tone.UI.MAUI.Controls.Menus.AdvancedMenu;
using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI.Touch04;

public partial class AdvancedMenuView : ContentView
{
	public AdvancedMenuView()
	{
		// Builds the child controls declared in the XAML.
		InitializeComponent();
	}
}
