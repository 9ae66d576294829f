/*
 * Code-behind of the control; InitializeComponent loads its XAML layout.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class RecipeSelectionButton : ContentView
{
    public RecipeSelectionButton()
    {
        InitializeComponent();
    }
}
