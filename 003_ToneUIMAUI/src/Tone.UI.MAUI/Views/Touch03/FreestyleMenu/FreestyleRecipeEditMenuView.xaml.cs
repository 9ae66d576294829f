/*
 * Code-behind for a MAUI content view whose layout comes entirely from XAML.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using Tone.Machine;
using Tone.Recipe;

namespace Tone.UI.MAUI;

public partial class FreestyleRecipeEditMenuView : ContentView
{
    public FreestyleRecipeEditMenuView()
    {
        // Builds the view from its paired XAML markup.
        InitializeComponent();
    }
}
