/*
 * Code-behind for a compiled-XAML content view that adds no behavior of its own.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Tone.UI.MAUI.Views.TouchE.AdvancedMenu.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TurbulenceInput : ContentView
{
	public TurbulenceInput()
	{
		// Builds the children declared in XAML; without this call the view stays empty.
		this.InitializeComponent();
	}
}
