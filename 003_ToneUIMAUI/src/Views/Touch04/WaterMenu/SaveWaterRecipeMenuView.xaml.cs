using Tone.UI.MAUI.Models;
using Tone.UI.MAUI.Touch04.ViewModels;

namespace Tone.UI.MAUI.Touch04;

public partial class SaveWaterRecipeMenuView : ContentView
{
    //Constructor
    //###########################################################################################

    public SaveWaterRecipeMenuView()
    {
        InitializeComponent();
    }
}
