using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Tone.UI.MAUI;

public partial class BasicCoffeeRecipeCreationView : ContentView
{
	public BasicCoffeeRecipeCreationView()
	{
        this.InitializeComponent();
	}
}
