/*
 * Content view whose constructor just builds its XAML layout.
 */
using System.Runtime.CompilerServices;

namespace Tone.UI.MAUI;

public partial class SetSaveMenuView : ContentView
{
	public SetSaveMenuView()
	{
		// Creates the markup-declared elements; without it, named controls stay null.
		InitializeComponent();
	}
}
