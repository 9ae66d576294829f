/*
 * MAUI content view whose only logic loads its XAML-declared layout.
 */
namespace Tone.UI.MAUI.Views.Service.Controls;

public partial class FlowAutoCalibrationView : ContentView
{
	public FlowAutoCalibrationView()
	{
		InitializeComponent();
	}
}
