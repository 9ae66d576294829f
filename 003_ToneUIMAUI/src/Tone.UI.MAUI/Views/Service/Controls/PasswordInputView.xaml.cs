namespace Tone.UI.MAUI.Views.Service.Controls;

public partial class PasswordInputView
{
    public PasswordInputView()
    {
        // Builds the XAML-declared controls; named elements are unset before this call.
        InitializeComponent();
    }
}
