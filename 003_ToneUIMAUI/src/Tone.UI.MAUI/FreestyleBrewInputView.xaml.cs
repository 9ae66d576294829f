/*
 * Code-behind that builds this content view from its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI
{
    public partial class FreestyleBrewInputView : ContentView
    {
        public FreestyleBrewInputView()
        {
            // Named XAML elements stay null until this call builds the view tree.
            InitializeComponent();
        }
    }
}
