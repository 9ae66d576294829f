/*
 * Code-behind for a MAUI view whose whole layout is declared in its XAML markup.
 */
namespace Tone.UI.MAUI.Views.Service;

using Tone.UI.MAUI.Views.Service.Controls;
using Microsoft.Maui.Controls.Xaml;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MenuNavigationView : ContentView
{
    /// <summary>
    /// Builds the children declared in XAML; without this call the view stays empty.
    /// </summary>
    public MenuNavigationView() => InitializeComponent();
}
