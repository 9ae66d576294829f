/*
 * Builds the RecipeItem control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class RecipeItem : ContentView
{
    public RecipeItem()
    {
        InitializeComponent();
    }
}
