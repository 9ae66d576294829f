/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
namespace Tone.UI.MAUI.Views.TouchE.AdvancedMenu.Controls;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PreinfusionInput : ContentView
{
  public PreinfusionInput()
  {
    // Loads the XAML-defined elements; without this call the view stays empty.
    InitializeComponent();
  }
}
