/*
 * A MAUI content view whose layout comes from its XAML.
 */
using Tone.Machine;
using Tone.Recipe;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
    public partial class MachineRecipesView : ContentView
    {
        public MachineRecipesView()
        {
            // Builds the XAML-declared controls before any are used.
            InitializeComponent();
        }
    }
}
