/*
 * Code-behind for a XAML-defined control whose constructor only loads its markup.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class WaterInput
{
	public WaterInput()
    {
        // Builds the XAML-declared elements, so they exist only after this call.
        InitializeComponent();
	}
}
