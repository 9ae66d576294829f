/*
 * Code-behind for a MAUI view whose content is declared in XAML.
 */
using Microsoft.Maui.Controls;
using Tone.UI.MAUI;

namespace Tone.UI.MAUI.Touch04;

public partial class RecipeSaveMenuView : ContentView
{
    public RecipeSaveMenuView()
    {
        // Builds the XAML-defined elements, so named children exist only after this call.
        InitializeComponent();
    }
}
