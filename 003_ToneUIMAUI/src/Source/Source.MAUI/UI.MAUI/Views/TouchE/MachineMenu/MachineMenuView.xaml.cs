/*
 * Code-behind for a MAUI content view; its constructor only loads the view's XAML markup.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Views.TouchE;

public partial class MachineMenuView : ContentView
{
  public MachineMenuView( )
  {
    InitializeComponent( );
  }
}
