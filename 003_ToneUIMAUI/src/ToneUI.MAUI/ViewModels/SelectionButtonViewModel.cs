/*
 * Base toggle button holding a content string and a selected flag; its command flips IsSelected
 * and then raises Clicked. IsSelected and SelectedCommand are virtual so derived buttons can
 * replace the selection logic and the command.
 */
using System;

namespace Tone.UI.MAUI
{
    public class SelectionButtonViewModel : BaseViewModel
    {
        /// <summary>
        /// The empty default handler removes the need for a null check when the event is raised.
        /// </summary>
        public event Action<SelectionButtonViewModel> Clicked = (button) => { };

        private string content;
        public string Content
        {
            get => content;
            set
            {
                if (string.Equals(content, value, StringComparison.Ordinal))
                {
                    return;
                }

                content = value;
                OnPropertyChanged();
            }
        }

        private bool isSelected;
        public virtual bool IsSelected
        {
            get => isSelected;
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

        public virtual Microsoft.Maui.Controls.Command SelectedCommand { get; } = null;

        public SelectionButtonViewModel(string content, bool isSelected = false)
        {
            Content = content;
            // Assigning the virtual property runs any override's setter before the derived
            // constructor body, so overrides must cope with their own fields still being unset.
            IsSelected = isSelected;
            SelectedCommand = new Microsoft.Maui.Controls.Command(ButtonClicked);
        }

        private void ButtonClicked()
        {
            IsSelected = !IsSelected;
            Clicked(this);
        }
    }
}
