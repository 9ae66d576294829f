/*
 * Code-behind for a XAML-defined content view whose only logic is loading its markup.
 */
namespace Tone.UI.MAUI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetSelectMenuView : ContentView
	{
		public SetSelectMenuView()
		{
			InitializeComponent ();
        }
    }
}
