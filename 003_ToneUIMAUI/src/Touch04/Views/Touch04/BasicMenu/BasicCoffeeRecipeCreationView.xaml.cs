/*
 * Constructs a MAUI content view whose controls come from its paired XAML markup.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class BasicCoffeeRecipeCreationView : ContentView
{
    public BasicCoffeeRecipeCreationView()
    {
        InitializeComponent();
    }
}
