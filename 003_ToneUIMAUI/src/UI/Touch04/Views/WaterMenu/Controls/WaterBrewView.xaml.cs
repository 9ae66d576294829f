/*
 * Code-behind for a content view whose layout comes from its XAML markup.
 */
using System.CodeDom.Compiler;

namespace Tone.UI.MAUI.Touch04;

public partial class WaterBrewView : ContentView
{
	public WaterBrewView()
	{
		// Loads the XAML-defined children; they don't exist until this runs.
		InitializeComponent();
	}
}
