/*
 * Reusable content view whose visual layout is loaded from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
#pragma warning disable CS0108
	public partial class ExportButton : ContentView
#pragma warning restore CS0108
	{
		public ExportButton()
		{
			// Must run first, so named elements exist before use.
			InitializeComponent();
		}
	}
}
