/*
 * Code-behind whose constructor builds the view from XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Tone.UI.MAUI.Views.Bases.RecipeSelection;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BasicRecipeSelectionView
{
    public BasicRecipeSelectionView()
    {
        InitializeComponent();
    }
}
