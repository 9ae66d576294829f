/*
 * MAUI view code-behind whose constructor only loads its XAML layout.
 */
namespace Tone.UI.MAUI.Touch04;

public partial class WaterRecipeEditMenuView : ContentView
{
  public WaterRecipeEditMenuView()
  {
    // Builds the controls declared in the paired XAML.
    InitializeComponent();
  }
}
