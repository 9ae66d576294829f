/*
 * Specializes the selection button so its background shows the color the converter gives for a
 * recipe type when selected, and ToneLightGrey when not. It overrides IsSelected with its own
 * field and recomputes BackgroundColor on each change. It also supplies its own command, whose
 * clicks raise this class's Clicked rather than the base class's event of the same name.
 */
using System;
using Microsoft.Maui.Graphics;
using Tone.UI.MAUI.Resources.Styles;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Services.Converter;
using Tone.UI.MAUI;
using Colors = Tone.UI.MAUI.Resources.Styles.Colors;

namespace Tone.UI.MAUI
{
    public class RecipeTypeButtonViewModel : SelectionButtonViewModel
    {
        private bool mIsSelected;
        private Color mSelectedBackground;
        private Color unselectedBackground = Colors.ToneLightGrey;

        public override bool IsSelected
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
                UpdateBackgroundColor();
            }
        }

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

        public override Microsoft.Maui.Controls.Command SelectedCommand { get; } = null;

        public event Action<RecipeTypeButtonViewModel> Clicked = (button) => { };

        /// <summary>
        /// The base constructor assigns IsSelected through this override before mSelectedBackground
        /// is set, so a true argument briefly gives a null background. The UpdateBackgroundColor
        /// call below corrects it once the color is known.
        /// </summary>
        public RecipeTypeButtonViewModel(string content, bool isSelected, RecipeTypes recipeType) : base(content, isSelected)
        {
            mSelectedBackground = Services.Converter.RecipeTypeToColorConverter.Convert(recipeType);
            SelectedCommand = new Microsoft.Maui.Controls.Command(ButtonClicked);
            UpdateBackgroundColor();
        }

        /// <summary>
        /// No enabled check guards this toggle, so every click flips selection and raises Clicked.
        /// </summary>
        private void ButtonClicked()
        {
            IsSelected = !IsSelected;
            Clicked(this);
        }

        private void UpdateBackgroundColor()
        {
            if (mIsSelected)
            {
                BackgroundColor = mSelectedBackground;
            }
            else
            {
                BackgroundColor = unselectedBackground;
            }
        }
    }
}
