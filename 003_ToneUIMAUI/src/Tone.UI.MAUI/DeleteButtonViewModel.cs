/*
 * Represents a button that toggles its own IsSelected flag on each enabled click and then raises
 * Clicked, with its label and enabled state exposed for binding.
 */
using System;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
    public class DeleteButtonViewModel : BaseViewModel
    {
        public event Action Clicked = delegate { };
        private string content;
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                if (string.Equals(content, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                content = value;
                OnPropertyChanged();
            }
        }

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

        /// <summary>
        /// Changes only the flag and its notification; no colour or other state follows it in this
        /// class.
        /// </summary>
        private bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                OnPropertyChanged();
            }
        }
        public virtual Command ClickCommand { get; }

        public DeleteButtonViewModel(string content)
        {
            Content = content;
            ClickCommand = new Command(ButtonClicked);
        }

        /// <summary>
        /// Selection flips before the handlers run, so a Clicked handler reading IsSelected sees
        /// the new state. A disabled button does neither.
        /// </summary>
        private void ButtonClicked()
        {
            if (IsEnabled)
            {
                IsSelected = !IsSelected;
                Clicked();
            }
        }
    }
}
