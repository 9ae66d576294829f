/*
 * Represents a selectable button for creating one of the seven basic coffee or tea recipes. The
 * recipe type chosen at construction fixes the button's colour category. The background shows that
 * colour, or the shared selected colour while IsSelected is true, both resolved through
 * RecipeTypeToColorConverter. A click toggles selection only while the button is enabled and
 * reports the recipe type to subscribers, and labels with few spaces are split across lines.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Models;

namespace Tone.UI.MAUI
{
    public class BasicRecipeCreateButtonViewModel : SelectionButtonViewModel
    {
        /// <summary>
        /// Hides the base Clicked event with one that carries the recipe type. ButtonClicked raises
        /// only this one, so subscribers must attach through this type.
        /// </summary>
        public new event Action<RecipeTypes> Clicked = delegate { };
        private bool mIsSelected = false;
        private RecipeTypes mRecipeType;
        private RecipeColorTypes mRecipeColor;
        private RecipeTypeToColorConverter mConverter = new RecipeTypeToColorConverter();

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
        /// Each change of selection recomputes BackgroundColor, so setting this property keeps the
        /// colour in step with it.
        /// </summary>
        public override bool IsSelected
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
                    BackgroundColor = (Color)mConverter.Convert(RecipeColorTypes.selectedRecipe,null,null,null);
                }
                else
                {
                    BackgroundColor = (Color)mConverter.Convert(mRecipeColor, null, null, null);
                }
            }
        }

        public override Command SelectedCommand { get; }

        public BasicRecipeCreateButtonViewModel(RecipeTypes recipeType, string content, bool isSelected = false) : base(content,isSelected)
        {
            mRecipeType = recipeType;
            // Any recipe type outside the seven basic ones throws here, so construction fails for
            // it.
            mRecipeColor = GetColorTypeFromRecipeType(mRecipeType);
            BackgroundColor = (Color)mConverter.Convert(mRecipeColor, null, null, null);
            SelectedCommand = new Command(ButtonClicked);

            FormatContent();
        }

        private RecipeColorTypes GetColorTypeFromRecipeType(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.coffeeMildBasic:
                    return RecipeColorTypes.coffeeMildBasicRecipe;

                case RecipeTypes.coffeeMediumBasic:
                    return RecipeColorTypes.coffeeMediumBasicRecipe;

                case RecipeTypes.coffeeBoldBasic:
                    return RecipeColorTypes.coffeeBoldBasicRecipe;

                case RecipeTypes.coffeeXtraBoldBasic:
                    return RecipeColorTypes.coffeeXtraBoldBasicRecipe;

                case RecipeTypes.teaMildBasic:
                    return RecipeColorTypes.teaMildBasicRecipe;

                case RecipeTypes.teaMediumBasic:
                    return RecipeColorTypes.teaMediumBasicRecipe;

                case RecipeTypes.teaBoldBasic:
                    return RecipeColorTypes.teaBoldBasicRecipe;

            }

            throw new System.Exception("invalid recipe type passed"); 
        }

        private void ButtonClicked()
        {
            if (IsEnabled)
            {
                // A disabled button neither toggles nor raises Clicked.
                IsSelected = !IsSelected;
                Clicked(mRecipeType);
            }
        }

        /// <summary>
        /// Splits a label with up to three spaces onto separate lines, one word per line. For
        /// example, "Coffee Mild Basic" has two spaces and becomes "Coffee\nMild\nBasic", while a
        /// label with four or more spaces stays on one line.
        /// </summary>
        private void FormatContent()
        {
            var spaceChar = ' ';
            var spaceCount = Content.Count(f => f == spaceChar);
            if (spaceCount <= 3)
                Content = Content.Replace(" ", "\n");

        }
    }
}
