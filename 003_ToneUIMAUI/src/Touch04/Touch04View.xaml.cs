/*
 * A content view whose constructor builds its layout from the paired XAML markup.
 */
namespace Tone.UI.MAUI.Touch04
{
    public partial class Touch04View : ContentView
    {
        public Touch04View()
        {
            InitializeComponent();
        }
    }
}
