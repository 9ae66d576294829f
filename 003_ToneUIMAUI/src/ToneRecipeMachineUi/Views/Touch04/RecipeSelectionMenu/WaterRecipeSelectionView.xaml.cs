/*
 * Content view whose controls come from its XAML markup, compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;
using Tone.Recipe;

namespace Tone.UI.MAUI.Views.Touch04.RecipeSelection;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WaterRecipeSelectionView : ContentView
{
    public WaterRecipeSelectionView()
    {
        // Creates the XAML-declared controls; named elements are null before this runs.
        InitializeComponent();
    }
}
