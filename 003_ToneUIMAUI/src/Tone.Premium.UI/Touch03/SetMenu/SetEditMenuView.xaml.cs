/*
 * MAUI content view whose constructor only loads its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI;

public partial class SetEditMenuView : ContentView
{
    public SetEditMenuView()
	{
		InitializeComponent();
	}
}
