/*
 * Builds the CategoryTitleBox control from its XAML, with no further logic here.
 */
namespace Tone.UI.MAUI;

public partial class CategoryTitleBox : ContentView
{
    public CategoryTitleBox()
    {
        InitializeComponent();
    }
}
