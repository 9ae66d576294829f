/*
 * A reusable MAUI content view whose layout is defined in XAML.
 */
namespace Tone.UI.MAUI.Views.Service.Touch04.Controls
{
    public partial class FlowCorrectionView : ContentView
    {

        public FlowCorrectionView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
