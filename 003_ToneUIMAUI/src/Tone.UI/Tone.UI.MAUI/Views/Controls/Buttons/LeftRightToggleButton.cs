using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI;

/// <summary>
/// A button used to present two options, one on the left and one on the right. The background of each side is bound to whether that option is selected.
/// </summary>
public partial class LeftRightToggleButton : ContentView
{
    public LeftRightToggleButton()
    {
        // Loads this view's XAML layout; named child elements are unset until it runs.
        InitializeComponent();
    }
}
