/*
 * Code-behind for a MAUI content view whose layout is defined in XAML.
 */
using Tone.Recipe;


namespace Tone.UI.MAUI.Views.TouchE
{
	public partial class MachineRecipesView : ContentView
	{
        public MachineRecipesView()
		{
			// Builds the controls declared in the paired XAML markup.
			InitializeComponent();
		}
    }
}
