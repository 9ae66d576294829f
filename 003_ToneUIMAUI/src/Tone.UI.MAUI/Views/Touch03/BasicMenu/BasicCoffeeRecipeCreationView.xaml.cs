/*
 * Code-behind for a MAUI content view; its constructor only loads the XAML-declared layout.
 */
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI;

public partial class BasicCoffeeRecipeCreationView : ContentView
{
	public BasicCoffeeRecipeCreationView()
	{
        this.InitializeComponent();
	}
}
