/*
 * A content view that builds its child controls when constructed.
 */
namespace Tone.UI.MAUI.Touch04 {
	public partial class DilutionInput : global::Microsoft.Maui.Controls.ContentView {
		public DilutionInput() {
			// Child controls exist only after this call.
			InitializeComponent();
		}
	}
}
