
/*
 * Builds a MAUI content view whose layout comes entirely from its XAML markup.
 */
namespace Tone.UI.MAUI;

public partial class SaveAdvancedRecipeMenuView : ContentView
{
    public SaveAdvancedRecipeMenuView()
    {
        // Must run first, or the markup's controls don't exist yet.
        InitializeComponent();
    }
}
