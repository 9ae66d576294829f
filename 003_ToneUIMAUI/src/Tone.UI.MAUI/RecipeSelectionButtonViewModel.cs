/*
 * Represents one numbered recipe slot that shows one of three states: a named recipe, a "Choose
 * recipe" prompt, or nothing. Each Show method sets the label, the colour category and HasRecipe
 * together. HasRecipe drives two opacities so the view can switch between the recipe face and the
 * empty face. A click raises Clicked with the slot itself, so one handler shared by many slots can
 * tell them apart by Index.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Models;
using Tone.UI.MAUI.Services.Converter;

namespace Tone.UI.MAUI
{

    public class RecipeSelectionButtonViewModel : BaseViewModel
    {
        public event Action<RecipeSelectionButtonViewModel> Clicked = delegate { };

        private bool mHasRecipe = false;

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
        public bool HasRecipe
        {
            get
            {
                return mHasRecipe;
            }
            set
            {
                if (mHasRecipe == value)
                {
                    return;
                }
                mHasRecipe = value;
                OnPropertyChanged();

                // Setting HasRecipe puts the two opacities in opposite states: 1 and 0 with a
                // recipe, 0 and 1 without.
                if (mHasRecipe)
                {
                    ShowRecipeOpacity = 1f;
                    ShowNoRecipeOpacity = 0f;
                }
                else
                {
                    ShowRecipeOpacity = 0f;
                    ShowNoRecipeOpacity = 1f;
                }
            }
        }
        private int index;
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                if (index == value)
                {
                    return;
                }
                index = value;
                OnPropertyChanged();
            }
        }

        private RecipeColorTypes recipeColor;
        public RecipeColorTypes RecipeColor
        {
            get
            {
                return recipeColor;
            }
            set
            {
                if (recipeColor == value)
                {
                    return;
                }
                recipeColor = value;
                OnPropertyChanged();
            }
        }

        private double showRecipeOpacity;
        public double ShowRecipeOpacity
        {
            get
            {
                return showRecipeOpacity;
            }
            set
            {
                if (showRecipeOpacity == value)
                {
                    return;
                }
                showRecipeOpacity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts at 1 so that a new slot, with HasRecipe false, shows the empty face. The
        /// constructor's ShowNothing leaves HasRecipe unchanged, so this initializer and the
        /// default 0 of showRecipeOpacity are what set the opacities.
        /// </summary>
        private double showNoRecipeOpacity = 1f;
        public double ShowNoRecipeOpacity
        {
            get
            {
                return showNoRecipeOpacity;
            }
            set
            {
                if (showNoRecipeOpacity == value)
                {
                    return;
                }
                showNoRecipeOpacity = value;
                OnPropertyChanged();
            }
        }
        public virtual Command ClickCommand { get; }

        public RecipeSelectionButtonViewModel(int index)
        {
            // Index 0 equals the field's default, so no PropertyChanged is raised for it.
            Index = index;
            ClickCommand = new Command(ButtonClicked);
            ShowNothing();
        }

        public void ShowRecipe(string recipeName, RecipeTypes recipeType)
        {
            Content = FormatContent(recipeName);
            RecipeColor = RecipeCategoryToColorConverter.Convert(recipeType);
            HasRecipe = true;
        }

        public void ShowChooseRecipe()
        {
            // Differs from ShowNothing only in the prompt text; both clear the colour and
            // HasRecipe.
            Content = "Choose\n recipe";
            RecipeColor = RecipeColorTypes.none;
            HasRecipe = false;
        }

        public void ShowNothing()
        {
            Content = "";
            RecipeColor = RecipeColorTypes.none;
            HasRecipe = false;
        }

        /// <summary>
        /// There is no enabled check here, so every click reaches the handlers.
        /// </summary>
        private void ButtonClicked()
        {
            Clicked(this);
        }

        /// <summary>
        /// Uses the same rule as the basic recipe button: with up to three spaces, each space
        /// becomes a line break, so "Flat White" becomes "Flat\nWhite". A null name fails in Count.
        /// </summary>
        private string FormatContent(string content)
        {
            var spaceChar = ' ';
            var spaceCount = content.Count(f => f == spaceChar);
            if (spaceCount <= 3)
                content = content.Replace(" ", "\n");

            return content;
        }
    }
}
