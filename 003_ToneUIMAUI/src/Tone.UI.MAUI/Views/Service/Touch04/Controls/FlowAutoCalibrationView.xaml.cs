/*
 * Code-behind for a compiled XAML view with no logic beyond construction.
 */
namespace Tone.UI.MAUI.Views.Service.Touch04.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FlowAutoCalibrationView
{
    public FlowAutoCalibrationView()
    {
        // Builds the elements declared in the XAML markup.
        InitializeComponent();
    }
}
