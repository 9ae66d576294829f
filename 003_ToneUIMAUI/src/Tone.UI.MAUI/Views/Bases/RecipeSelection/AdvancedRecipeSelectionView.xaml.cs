/*
 * Code-behind view whose constructor only loads its XAML-declared layout.
 */
using Tone.UI.MAUI;

namespace Tone.UI.MAUI.Views.Bases.RecipeSelection;

public partial class AdvancedRecipeSelectionView : ContentView
{
    public AdvancedRecipeSelectionView()
    {
        // Builds the XAML controls; named elements stay unset until this runs.
        InitializeComponent();
    }
}
