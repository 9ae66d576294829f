/*
 * Content view whose layout comes from compiled XAML loaded at construction.
 */
using Microsoft.Maui.Controls.Xaml;
using Tone.Machine;

namespace Tone.UI.MAUI.Views.Service.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceMenuButton : ContentView
    {
        public ServiceMenuButton()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
