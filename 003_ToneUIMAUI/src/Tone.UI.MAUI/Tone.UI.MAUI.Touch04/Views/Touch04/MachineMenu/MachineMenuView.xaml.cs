/*
 * Code-behind whose controls are built from the paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Touch04
{
    public partial class MachineMenuView : ContentView
    {
        public MachineMenuView()
        {
            // Creates the XAML-declared controls; named elements are null before this.
            InitializeComponent();
        }
    }
}
