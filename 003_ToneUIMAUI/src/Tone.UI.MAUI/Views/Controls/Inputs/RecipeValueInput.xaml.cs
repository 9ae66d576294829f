/*
 * Builds the RecipeValueInput control from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class RecipeValueInput : ContentView
{
    public RecipeValueInput()
    {
        InitializeComponent();
    }
}
