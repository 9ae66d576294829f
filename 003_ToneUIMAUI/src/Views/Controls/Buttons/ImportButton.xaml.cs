/*
 * Builds a MAUI ContentView; InitializeComponent loads its layout from the paired XAML markup.
 */
namespace Tone.UI.MAUI;
public partial class ImportButton : ContentView
{
	public ImportButton()
	{
		InitializeComponent();
	}
}
