/*
 * Content view with compiled XAML whose constructor here only loads its markup.
 */
using Tone.Machine;
using Tone.UI.MAUI.Models;
using Tone.UI.MAUI.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI.Touch04;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RecipeInfoAndNameInputView : ContentView
{
    public RecipeInfoAndNameInputView()
    {
       // Builds the controls declared in the paired XAML, so named elements exist only after this
       // call.
       InitializeComponent();
    }
}
