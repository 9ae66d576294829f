/*
 * Code-behind for a MAUI content view; everything it shows is declared in the paired XAML markup.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Tone.UI.MAUI.Views.Service;

using Tone.UI.MAUI.Views.Service.Controls;
using Tone.UI.MAUI.Views.Service.Touch03;
using Tone.UI.MAUI.Views.Service.Touch04;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ServiceView : ContentView
{
    /// <summary>
    /// Builds the XAML-declared content each time the view is constructed.
    /// </summary>
    public ServiceView() => InitializeComponent();
}
