using Landarel.Machine;
using Landarel.Recipe;
using TonedTouchE.Resources.Strings;

namespace Landarel.UI.MAUI.Views.TouchE.AdvancedMenu.Controls;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PreinfusionInput : ContentView
{
  public PreinfusionInput()
  {
    InitializeComponent();
  }
}
