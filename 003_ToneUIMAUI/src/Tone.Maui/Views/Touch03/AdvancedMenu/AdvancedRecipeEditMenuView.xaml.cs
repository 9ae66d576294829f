/*
 * Code-behind for a MAUI content view; it only loads its XAML layout.
 */
namespace Tone.UI.MAUI;

public partial class AdvancedRecipeEditMenuView : ContentView
{
    public AdvancedRecipeEditMenuView()
    {
        // Named XAML elements stay null until this call runs.
        InitializeComponent();
    }
}
