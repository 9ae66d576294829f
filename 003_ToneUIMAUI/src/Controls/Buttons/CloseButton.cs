/*
 * Code-behind for a ContentView whose constructor builds its XAML-declared content.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI;

public partial class CloseButton : ContentView
{
    public CloseButton()
    {
        InitializeComponent();
    }
}
