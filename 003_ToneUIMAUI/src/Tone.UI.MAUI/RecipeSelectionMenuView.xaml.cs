namespace Tone.UI.MAUI;

/// <summary>
/// Represents a custom view for selecting recipes.
/// </summary>
public partial class RecipeSelectionMenuView : ContentView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RecipeSelectionMenuView"/> class.
    /// </summary>
    public RecipeSelectionMenuView()
    {
        // Loads the XAML layout; named elements stay null until this runs.
        InitializeComponent();
    }
}
