/*
 * A content view whose layout comes from its paired XAML, compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Tone.Machine;
using Tone.Recipe;
using Tone.UI;

namespace Tone.UI.MAUI.Touch04;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdvancedBrewInputView : ContentView
{
	public AdvancedBrewInputView()
	{
		// Builds the XAML-declared elements; named children stay null until this runs.
		InitializeComponent();
	}
}
