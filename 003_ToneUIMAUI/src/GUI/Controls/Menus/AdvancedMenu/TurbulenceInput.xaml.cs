/*
 * Code-behind for a XAML content view; its constructor only builds the markup-defined layout.
 */
namespace Tone.UI.MAUI.Controls.Menus.AdvancedMenu;

public partial class TurbulenceInput : ContentView
{
    public TurbulenceInput()
    {
        InitializeComponent();
    }
}
