/*
 * Builds the CategorySelector input from its XAML; the constructor does nothing else.
 */
namespace Tone.UI.MAUI;

public partial class CategorySelector : ContentView
{
    public CategorySelector()
    {
        InitializeComponent();
    }
}
