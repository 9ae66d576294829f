/*
 * Code-behind for a MAUI content view whose content is defined in XAML.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Views.Service.Controls;

public partial class ParameterView : ContentView
{
    /// <summary>
    /// Builds the XAML-declared child elements when the view is constructed.
    /// </summary>
    public ParameterView() => InitializeComponent();
}
