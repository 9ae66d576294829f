/*
 * Code-behind for a content view whose layout is defined in XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
namespace Tone.UI.MAUI;
public partial class BasicMenuView : ContentView
{
	public BasicMenuView()
	{
		// Builds the controls declared in the paired XAML markup.
		InitializeComponent();
	}
}
