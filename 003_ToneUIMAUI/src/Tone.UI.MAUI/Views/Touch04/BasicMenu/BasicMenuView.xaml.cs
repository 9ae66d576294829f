using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Touch04
{
    /// <summary>
    /// This XAML file defines a set of touch controls that will be shown initially when the app container it loaded.
    /// </summary>
    public partial class BasicMenuView : ContentView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BasicMenuView()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
