/*
 * Code-behind for a MAUI view whose constructor only loads its XAML layout.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Touch04;

public partial class FreestyleRecipeEditMenuView : ContentView
{
    public FreestyleRecipeEditMenuView()
    {
        // Without this call, the XAML-declared controls are never created.
        InitializeComponent();
    }
}
