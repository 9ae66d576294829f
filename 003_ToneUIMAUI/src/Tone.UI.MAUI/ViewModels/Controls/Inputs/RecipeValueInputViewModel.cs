/*
 * Adds an IsEnabled flag to the value input view model; it starts true and raises a change
 * notification only when the value actually changes.
 */
namespace Tone.UI.MAUI.ViewModels.Controls.Inputs;

public class RecipeValueInputViewModel : ValueInputViewModel
{
    private bool mIsEnabled = true;

    public bool IsEnabled
    {
        get => mIsEnabled;
        set
        {
            if (mIsEnabled == value)
            {
                return;
            }

            mIsEnabled = value;

            OnPropertyChanged(nameof(IsEnabled));
        }
    }
}
