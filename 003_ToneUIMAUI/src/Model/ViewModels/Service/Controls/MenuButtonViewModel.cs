/*
 * Models a toggle button in a menu. Each click flips IsSelected, recolours the background to
 * match, and then raises Clicked with the button itself, so a listener can read the new state and,
 * for example, deselect the other buttons.
 */
using Command = Microsoft.Maui.Controls.Command;
using Microsoft.Maui.Graphics;
using System;

namespace Tone.UI.MAUI.ViewModels.Service.Controls
{
    public class MenuButtonViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Starts with an empty handler so that ButtonClicked can raise it without a null check.
        /// </summary>
        public event Action<MenuButtonViewModel> Clicked = (MenuButtonViewModel button) => { };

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
                OnPropertyChanged("Content");
            }
        }


        private bool mIsSelected;
        /// <summary>
        /// Only an actual change updates Background: selected uses the style colour ToneCoolBlue,
        /// and unselected is fully transparent.
        /// </summary>
        public virtual bool IsSelected
        {
            get => mIsSelected;
             set
            {
                if (mIsSelected == value)
                {
                    return;
                }
                mIsSelected = value;
                OnPropertyChanged("IsSelected");
                if (mIsSelected)
                {
                        Background = Tone.UI.MAUI.Resources.Styles.Colors.ToneCoolBlue;
                    }
                else
                {
                    Background = new Color(0, 0, 0, 0);
                }
            }
        }

        private Color background = new Color(0, 0, 0, 0);
        public Color Background
        {
            get => background;
            set
            {
                if (Equals(background, value))
                {
                    return;
                }
                background = value;
                OnPropertyChanged("Background");
            }
        }


        public virtual Command SelectedCommand { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Passing false changes nothing, because the field already defaults to false and the
        /// background keeps its transparent initial value. Passing true sets the selected colour.
        /// </summary>
        public MenuButtonViewModel(string content, bool isSelected = false)
        {
            Content = content;
            IsSelected = isSelected;
            SelectedCommand = new Command(ButtonClicked);
        }

        #endregion Constructors

        /// <summary>
        /// The toggle happens before Clicked is raised, so handlers see the new state.
        /// </summary>
        private void ButtonClicked()
        {
            IsSelected = !IsSelected;
            Clicked(this);
        }
    }
}
