/*
 * Code-behind for a MAUI ContentView whose constructor builds its layout from XAML.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Touch04;

public partial class BasicTeaRecipeCreationView : ContentView
{
    public BasicTeaRecipeCreationView()
    {
        InitializeComponent();
    }
}
