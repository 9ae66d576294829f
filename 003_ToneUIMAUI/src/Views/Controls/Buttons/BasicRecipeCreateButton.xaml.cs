/*
 * Code-behind for a XAML-defined content view; its constructor just loads the markup.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Tone.UI.MAUI
{
    public partial class BasicRecipeCreateButton : ContentView
    {
        public BasicRecipeCreateButton()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
