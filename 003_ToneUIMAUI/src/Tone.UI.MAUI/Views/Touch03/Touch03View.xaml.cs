/*
 * A MAUI content view whose constructor only builds its XAML-declared layout.
 */
namespace Tone.UI.MAUI
{
	public partial class Touch03View : ContentView
	{
		public Touch03View()
		{
			InitializeComponent();
		}
	}
}
