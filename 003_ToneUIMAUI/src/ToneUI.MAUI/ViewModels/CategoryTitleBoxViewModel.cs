/*
 * Represents one category tile whose selection toggles on click, but only while the tile is
 * enabled and its name was not "Import" at construction. Selecting paints the tile ToneCoolBlue,
 * and deselecting restores the color given to the constructor; disabling the tile also deselects
 * it. Each accepted click flips IsSelected first and then raises Clicked, so handlers see the new
 * state.
 */
using System;
using Microsoft.Maui.Graphics;
using Tone.UI.MAUI.Resources.Styles;
using Tone.UI.MAUI.Services;
using Colors = Tone.UI.MAUI.Resources.Styles.Colors;

namespace Tone.UI.MAUI
{
    public class CategoryTitleBoxViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<CategoryTitleBoxViewModel> Clicked = (category) => { };

        /// <summary>
        /// Defaults to false, so clicks are ignored until a caller enables the tile.
        /// </summary>
        private bool mIsEnabled;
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
                OnPropertyChanged();

                // Deselecting here goes through the IsSelected setter, which also resets
                // BackgroundColor; Clicked is not raised.
                if (!mIsEnabled)
                {
                    IsSelected = false;
                }
            }
        }

        private bool mIsSelected;
        /// <summary>
        /// Cleared only in the constructor, so later changes to CategoryName do not restore
        /// editing.
        /// </summary>
        private bool mIsEditable = true;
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
                    BackgroundColor = Colors.ToneCoolBlue;
                }
                else
                {
                    BackgroundColor = mCategoryColor;
                }
            }
        }

        private string categoryName;
        public string CategoryName
        {
            get => categoryName;
            set
            {
                if (string.Equals(categoryName, value, StringComparison.Ordinal))
                {
                    return;
                }

                categoryName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Kept apart from BackgroundColor so that deselection can return to it after the highlight
        /// has replaced it.
        /// </summary>
        private Color mCategoryColor;
        private Color backgroundColor;
        public Color BackgroundColor
        {
            get => backgroundColor;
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

        public virtual Microsoft.Maui.Controls.Command ClickCommand { get; } = null;

        public CategoryTitleBoxViewModel(string categoryName, Color categoryColor)
        {
            CategoryName = categoryName;
            mCategoryColor = categoryColor;
            BackgroundColor = mCategoryColor;
            ClickCommand = new Microsoft.Maui.Controls.Command(CategoryClicked);

            if (CategoryName == "Import")
            {
                mIsEditable = false;
            }
        }

        private void CategoryClicked()
        {
            if (IsEnabled && mIsEditable)
            {
                IsSelected = !IsSelected;
                Clicked(this);
            }
        }
    }
}
