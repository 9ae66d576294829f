/*
 * Represents a plain push button: a label, an enabled flag, and a command that raises Clicked.
 */
using System;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
    public class ClickButtonViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        public event Action Clicked = delegate { };
        private bool isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                OnPropertyChanged();
            }
        }
        private string content;
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                // Uses ordinal comparison, so only an exact character change raises
                // PropertyChanged.
                if (string.Equals(content, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                content = value;
                OnPropertyChanged();
            }
        }
        public virtual Command ClickCommand { get; }
        public ClickButtonViewModel(string content)
        {
            Content = content;
            ClickCommand = new Command(ButtonClicked);
        }

        /// <summary>
        /// Runs from ClickCommand; while IsEnabled is false the click is dropped and no handler
        /// runs.
        /// </summary>
        private void ButtonClicked()
        {
            if (IsEnabled)
            {
                Clicked();
            }

        }
    }
}
