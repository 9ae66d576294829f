/*
 * A content view whose constructor only builds the layout declared in its paired XAML.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui;

namespace Tone.UI.MAUI.Views.TouchE.AdvancedMenu.Controls;

public partial class DevelopmentInput : ContentView
{
	public DevelopmentInput()
	{
		// Elements named in the XAML are unset until this generated call creates them.
		InitializeComponent();
	}
}
