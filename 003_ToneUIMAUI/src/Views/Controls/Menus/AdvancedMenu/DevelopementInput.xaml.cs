/*
 * Code-behind that loads this view's XAML layout, compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Tone.UI.MAUI.Controls.Menus.AdvancedMenu;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DevelopementInput : ContentView
{
    public DevelopementInput()
    {
        // Named XAML elements stay null until this runs.
        InitializeComponent();
    }
}
