using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI.ViewModels.Service.Controls
{
    /// <summary>
    /// The overlay asking for the service password. No service password exists, so nothing typed logs in:
    /// the overlay stays in force.
    /// </summary>
    public class PasswordInputViewModel : BaseViewModel
    {
        private string mPassword;
        public string Password
        {
            get => mPassword;
            set { if (string.Equals(mPassword, value)) return; mPassword = value; OnPropertyChanged(); }
        }

        public bool IsNotYetLoggedIn => true;

        public Color SemiTransparentBackground { get; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
