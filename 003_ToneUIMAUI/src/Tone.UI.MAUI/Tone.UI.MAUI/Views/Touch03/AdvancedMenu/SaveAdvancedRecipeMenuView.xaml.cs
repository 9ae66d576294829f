using Tone.UI.MAUI.ViewModels.AdvancedMenu;

namespace Tone.UI.MAUI;

public partial class SaveAdvancedRecipeMenuView : ContentView
{
    public SaveAdvancedRecipeMenuView()
    {
        InitializeComponent();
    }
}
