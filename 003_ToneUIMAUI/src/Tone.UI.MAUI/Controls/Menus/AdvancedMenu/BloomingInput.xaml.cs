/*
 * A MAUI content view whose constructor only loads the layout declared in its XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace Tone.UI.MAUI.Controls.Menus.AdvancedMenu
{
    public partial class BloomingInput : ContentView
    {
        public BloomingInput()
        {
            InitializeComponent();
        }
    }
}
