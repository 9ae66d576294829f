/*
 * Code-behind for a MAUI content view whose constructor builds its XAML-defined layout.
 */
namespace Tone.UI.MAUI;

public partial class CategoryCreateButton : ContentView
{
    public CategoryCreateButton()
	{
        this.InitializeComponent();
    }
}
