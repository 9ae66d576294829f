/*
 * Builds the CreateCategorySectionView from its XAML, with no further logic here.
 */
namespace Tone.UI.MAUI;

public partial class CreateCategorySectionView : ContentView
{
    public CreateCategorySectionView()
    {
        InitializeComponent();
    }
}
