/*
 * Holds the recipe name and which of two recipe types is selected, each type shown on its own
 * button. Clicking a button sets SelectedRecipeType to that button's type and clears IsSelected on
 * the other button. The left type is the selection at construction.
 */
using System;
using Tone.Recipe.Models;

namespace Tone.UI.MAUI.Touch04
{
    public class RecipeInfoInputViewModel : BaseViewModel
    {
        private string mName = "";
        private RecipeTypes mLeftRecipeType;
        private RecipeTypes mRightRecipeType;
        /// <summary>
        /// Set to the left type in the constructor and then updated by the two click handlers.
        /// </summary>
        private RecipeTypes mSelectedRecipeType;
        private RecipeTypeButtonViewModel mLeftRecipeTypeButton;
        private RecipeTypeButtonViewModel mRightRecipeTypeButton;

        public string Name
        {
            get => mName;
            set
            {
                if (string.Equals(mName, value, StringComparison.Ordinal))
                {
                    return;
                }

                mName = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public RecipeTypes SelectedRecipeType
        {
            get => mSelectedRecipeType;
            set
            {
                if(mSelectedRecipeType == value)
                {
                    return;
                }

                mSelectedRecipeType = value;
                OnPropertyChanged(nameof(SelectedRecipeType));
            }
        }

        public RecipeTypeButtonViewModel LeftRecipeTypeButton
        {
            get => mLeftRecipeTypeButton;
            set
            {
                if(Equals(mLeftRecipeTypeButton, value))
                {
                    return;
                }
                mLeftRecipeTypeButton = value;
                OnPropertyChanged(nameof(LeftRecipeTypeButton));
            }
        }

        public RecipeTypeButtonViewModel RightRecipeTypeButton
        {
            get => mRightRecipeTypeButton;
            set
            {
                if (Equals(mRightRecipeTypeButton, value))
                {
                    return;
                }
                mRightRecipeTypeButton = value;
                OnPropertyChanged(nameof(RightRecipeTypeButton));
            }
        }

        public RecipeInfoInputViewModel(RecipeTypes leftRecipeType, RecipeTypes rightRecipeType)
        {
            // The types are kept so each click handler can map its button to the matching type.
            mLeftRecipeType = leftRecipeType;
            mRightRecipeType = rightRecipeType;

            LeftRecipeTypeButton = new RecipeTypeButtonViewModel("coffee", true, mLeftRecipeType);
            RightRecipeTypeButton = new RecipeTypeButtonViewModel("tea", false, mRightRecipeType);

            LeftRecipeTypeButton.Clicked += LeftSelected;
            RightRecipeTypeButton.Clicked += RightSelected;

            SelectedRecipeType = mLeftRecipeType;
        }

        /// <summary>
        /// The clicked button argument is not used. The type comes from the value stored in the
        /// constructor, and the other button is deselected.
        /// </summary>
        private void LeftSelected(SelectionButtonViewModel button)
        {
            SelectedRecipeType = mLeftRecipeType;
            RightRecipeTypeButton.IsSelected = false;
        }

        /// <summary>
        /// Mirror of LeftSelected for the right button.
        /// </summary>
        private void RightSelected(SelectionButtonViewModel button)
        {
            SelectedRecipeType = mRightRecipeType;
            LeftRecipeTypeButton.IsSelected = false;
        }

    }
}
