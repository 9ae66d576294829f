/*
 * Content view whose constructor only builds its layout from XAML markup.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI;

public partial class RecipeSelectionButton : ContentView
{
    public RecipeSelectionButton()
    {
        // Builds the XAML-declared child elements.
        InitializeComponent();
    }
}
