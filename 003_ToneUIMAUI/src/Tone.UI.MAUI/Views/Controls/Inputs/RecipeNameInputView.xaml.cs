/*
 * Builds the RecipeNameInputView from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class RecipeNameInputView : ContentView
{
    public RecipeNameInputView()
    {
        InitializeComponent();
    }
}
