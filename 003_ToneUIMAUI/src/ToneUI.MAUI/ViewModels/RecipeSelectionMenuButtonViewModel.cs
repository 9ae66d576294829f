/*
 * Backs a selectable menu button whose content string also names two icon files; an enabled click
 * toggles IsSelected and raises Clicked. The IsSelected setter drives Background, switching
 * between ToneCoolBlue and a fully transparent color, so the highlight follows selection however
 * it changes. IsEnabled starts true, so clicks work unless a caller disables the button.
 */
using System;
using Microsoft.Maui.Graphics;
using Tone.UI.MAUI.Resources.Styles;
using Tone.UI.MAUI.Services;
using Colors = Tone.UI.MAUI.Resources.Styles.Colors;

namespace Tone.UI.MAUI
{
    public class RecipeSelectionMenuButtonViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts with an empty handler, so ButtonClicked can raise it without a null check.
        /// </summary>
        public event Action<RecipeSelectionMenuButtonViewModel> Clicked = (button) => { };

        private bool mIsSelected;

        private bool isEnabled = true;
        public bool IsEnabled
        {
            get => isEnabled;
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
                OnPropertyChanged();

                if (mIsSelected)
                {
                    Background = Colors.ToneCoolBlue;
                }
                else
                {
                    Background = new Color(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// The initial value matches the unselected color, which matters because the constructor's
        /// IsSelected = false returns early without touching Background.
        /// </summary>
        private Color background = new Color(0, 0, 0, 0);
        public Color Background
        {
            get => background;
            set
            {
                if (object.Equals(background, value))
                {
                    return;
                }

                background = value;
                OnPropertyChanged();
            }
        }

        private string menuIcon;
        public string MenuIcon
        {
            get => menuIcon;
            set
            {
                if (string.Equals(menuIcon, value, StringComparison.Ordinal))
                {
                    return;
                }

                menuIcon = value;
                OnPropertyChanged();
            }
        }

        private string menuIconSelected;
        public string MenuIconSelected
        {
            get => menuIconSelected;
            set
            {
                if (string.Equals(menuIconSelected, value, StringComparison.Ordinal))
                {
                    return;
                }

                menuIconSelected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts null and is replaced in the constructor; being get-only, it cannot change
        /// afterwards.
        /// </summary>
        public virtual Microsoft.Maui.Controls.Command SelectedCommand { get; } = null;

        public RecipeSelectionMenuButtonViewModel(string content, bool isSelected = false)
        {
            Content = content;
            // Only a true argument changes state here; the highlight is set before the icons and
            // command exist, which works because the setter uses neither.
            IsSelected = isSelected;
            // Icon names are built by suffix: content "recipes" gives "recipes_icon.png" and
            // "recipes_icon_white.png".
            MenuIcon = content + "_icon.png";
            MenuIconSelected = content + "_icon_white.png";
            SelectedCommand = new Microsoft.Maui.Controls.Command(ButtonClicked);
        }

        private void ButtonClicked()
        {
            // A disabled button ignores the click entirely, with no toggle and no event.
            if (IsEnabled)
            {
                IsSelected = !IsSelected;
                Clicked(this);
            }
        }
    }
}
