/*
 * Builds the DeleteConfirmationSectionView from its XAML, with no further logic here.
 */
namespace Tone.UI.MAUI;

public partial class DeleteConfirmationSectionView : ContentView
{
    public DeleteConfirmationSectionView()
    {
        InitializeComponent();
    }
}
