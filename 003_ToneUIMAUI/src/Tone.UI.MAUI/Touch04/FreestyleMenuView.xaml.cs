/*
 * A MAUI content view whose constructor only loads the layout declared in its XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Tone.UI.MAUI.Services.Settings;
using Tone.Machine;

namespace Tone.UI.MAUI.Touch04;

public partial class FreestyleMenuView : ContentView
{
	public FreestyleMenuView()
	{
		InitializeComponent();
	}
}
