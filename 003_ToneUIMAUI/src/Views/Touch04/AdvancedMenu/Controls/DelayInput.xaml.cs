/*
 * Code-behind for a content view whose constructor only builds its XAML-defined layout.
 */
using System.Diagnostics.CodeAnalysis;

namespace Tone.UI.MAUI.Touch04
{
    public partial class DelayInput : ContentView
    {
        public DelayInput()
        {
            InitializeComponent();
        }
    }
}
