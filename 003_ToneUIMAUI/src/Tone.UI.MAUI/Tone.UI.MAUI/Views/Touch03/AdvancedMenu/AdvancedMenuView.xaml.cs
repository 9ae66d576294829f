/*
 * Code-behind of the view; InitializeComponent loads its XAML layout.
 */
namespace Tone.UI.MAUI;

public partial class AdvancedMenuView : ContentView
{
    public AdvancedMenuView()
    {
        InitializeComponent();
    }
}
