/*
 * Code-behind for a MAUI content view whose constructor loads its XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
    public partial class MachineMenuView : global::Microsoft.Maui.Controls.ContentView
    {
        public MachineMenuView()
        {
            this.InitializeComponent();
        }
    }
}
