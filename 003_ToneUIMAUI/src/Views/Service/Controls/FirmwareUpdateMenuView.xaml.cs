/*
 * A ContentView whose content comes entirely from its paired XAML markup.
 */
namespace Tone.UI.MAUI.Views.Service.Controls
{
    public partial class FirmwareUpdateMenuView : ContentView
    {
        public FirmwareUpdateMenuView()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
