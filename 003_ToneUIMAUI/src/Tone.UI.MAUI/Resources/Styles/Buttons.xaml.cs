/*
 * Code-behind for a MAUI resource dictionary that loads button resources declared in markup.
 */
namespace Tone.UI.MAUI.Styles;

public partial class Buttons : global::Microsoft.Maui.Controls.ResourceDictionary
{
	public Buttons()
	{
		// Populates this dictionary from the paired XAML; without it the dictionary stays empty.
		InitializeComponent();
	}
}
