/*
 * Code-behind for a XAML content view that only loads its markup.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace Tone.UI.MAUI.Touch04
{
    public partial class WaterPulse : ContentView
    {

        public WaterPulse()
        {
            // Builds the XAML-declared child elements.
            InitializeComponent();
        }

    }

}
