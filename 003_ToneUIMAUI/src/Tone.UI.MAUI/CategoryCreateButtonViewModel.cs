/*
 * Represents a category button whose background switches between its own category colour and
 * ToneCoolBlue as it toggles selection, raising Clicked on each click.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI
{
    public class CategoryCreateButtonViewModel : BaseViewModel
    {
        public event Action Clicked = delegate { };
        private bool mIsSelected = false;
        private Color mCategoryColor;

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
        /// Virtual so subclasses can change selection handling. The recolouring lives in this
        /// setter, so an override that skips the base setter also skips it.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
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
                    BackgroundColor = Tone.UI.MAUI.Resources.Styles.Colors.ToneCoolBlue;
                }
                else
                {
                    BackgroundColor = mCategoryColor;
                }
            }
        }

        private Color backgroundColor;
        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                if (object.Equals(backgroundColor, value))
                {
                    return;
                }
                backgroundColor = value;
                OnPropertyChanged();
            }
        }
        public virtual Command ClickCommand { get; }

        public CategoryCreateButtonViewModel(Color categoryColor)
        {
            // The category colour is kept so that deselecting can restore it.
            mCategoryColor = categoryColor;
            BackgroundColor = mCategoryColor;
            ClickCommand = new Command(CategoryClicked);
        }

        /// <summary>
        /// This does not check IsEnabled: a click toggles selection and raises Clicked whatever
        /// that flag holds.
        /// </summary>
        private void CategoryClicked()
        {
            IsSelected = !IsSelected;
            Clicked();
        }

    }
}
