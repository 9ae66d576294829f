/*
 * Code-behind for a reusable content view whose constructor only builds its XAML-declared layout.
 */
namespace Tone.UI.MAUI.Views.TouchE.AdvancedMenu.Controls
{
    public partial class BrewInput : ContentView
    {
        public BrewInput()
        {
            InitializeComponent();
        }
    }
}
