/*
 * Code-behind for a MAUI content view whose constructor only loads its XAML layout.
 */
using Tone.UI.MAUI.Models;

namespace Tone.UI.MAUI.Touch04;

public partial class SaveWaterRecipeMenuView : ContentView
{
    //Constructor
    //###########################################################################################

    public SaveWaterRecipeMenuView()
    {
        // Builds the XAML-declared controls; named elements stay null until this runs.
        InitializeComponent();
    }
}
