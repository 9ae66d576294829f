using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI.Views.Service.Touch03;

/// <summary>
/// Interaction logic for Touch03ServiceMenuView.xaml
/// </summary>
public partial class Touch03ServiceMenuView : ContentView
{
    public Touch03ServiceMenuView()
    {
        // Loads the XAML layout; named elements stay null until this runs.
        InitializeComponent();
    }
}
