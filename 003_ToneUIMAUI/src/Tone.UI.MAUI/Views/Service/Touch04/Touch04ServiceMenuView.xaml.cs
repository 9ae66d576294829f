/*
 * Code-behind for a .NET MAUI content view whose layout comes from its XAML.
 */
using Tone.UI.MAUI;
using Tone.UI.MAUI.Services.Settings;
using Tone.UI.MAUI.Views.Service.Controls;
using Tone.UI.MAUI.Views.Service.Touch04.Controls;

namespace Tone.UI.MAUI.Views.Service.Touch04;

public partial class Touch04ServiceMenuView : ContentView
{
    public Touch04ServiceMenuView()
    {
        // Builds the XAML-declared elements; named children are null until this runs.
        InitializeComponent();
    }
}
