/*
 * A MAUI content view whose constructor only builds its layout from the paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI.Views.Service.Touch03.Controls
{
    public partial class ValueCorrectionView : ContentView
    {

        public ValueCorrectionView()
        {
            // Must run before any XAML-named element is used.
            InitializeComponent();
        }

    }
}
