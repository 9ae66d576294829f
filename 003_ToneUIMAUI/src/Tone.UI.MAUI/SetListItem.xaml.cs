/*
 * Defines a MAUI content view whose layout is built from its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Tone.Machine;

namespace Tone.UI.MAUI
{
    public partial class SetListItem : ContentView
    {
        public SetListItem()
        {
            // Builds the XAML-declared child elements; they don't exist before this call.
            InitializeComponent();
        }
    }
}
