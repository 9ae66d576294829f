/*
 * Defines two MAUI content views, each of whose constructors only loads the layout declared in its
 * XAML.
 */
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI.Views.TouchE
{
    public partial class RecipeSelectionMenuView : ContentView
    {
        public RecipeSelectionMenuView()
        {
            // Creates the XAML elements, so named elements are null until it runs.
            InitializeComponent();
        }
    }

    public partial class RecipeSelectionNavigationView : ContentView
    {
        public RecipeSelectionNavigationView()
        {
            InitializeComponent();
        }
    }
}
