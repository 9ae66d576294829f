/*
 * Content view whose constructor only builds the layout declared in its XAML markup.
 */
using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI.Touch04
{
    public partial class PulseInput : ContentView
    {
        public PulseInput()
        {
            InitializeComponent();
        }
    }
}
