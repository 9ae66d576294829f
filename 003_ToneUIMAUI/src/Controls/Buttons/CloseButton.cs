using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace Tone.UI.MAUI;

public partial class CloseButton : ContentView
{
    public CloseButton()
    {
        InitializeComponent();
    }
}
