/*
 * Wraps one ToneRecipeInfo as a selectable tile. The constructor maps the recipe type to a color
 * category and maps that category to a background Color. ClickCommand toggles the selection only
 * while the tile is enabled and then raises Clicked with this instance. Selecting the tile
 * switches the background to the selected-recipe color, and deselecting it restores the category
 * color. Disabling the tile forces it to deselect.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Services;
using Tone.UI.MAUI.Models;
using Tone.UI.MAUI.Services.Converter;

namespace Tone.UI.MAUI;

public class ToneRecipeViewModel : BaseViewModel
{
    // Model
    private ToneRecipeInfo mRecipeModel;
    // State variables
    private bool mIsEnabled;
    private bool mIsSelected;
    private RecipeColorTypes mRecipeColor;
    /// <summary>
    /// A single converter serves every color lookup. Its Convert returns object, so each result is
    /// cast to Color.
    /// </summary>
    private RecipeTypeToColorConverter mConverter = new RecipeTypeToColorConverter();

    public Microsoft.Maui.Graphics.Color BackgroundColor
    {
        get { return mBackgroundColor; }
        set
        {
            if (object.Equals(mBackgroundColor, value))
                return;
            mBackgroundColor = value;
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }

    public bool IsEnabled
    {
        get { return mIsEnabled; }
        set
        {
            if (mIsEnabled == value)
                return;
            mIsEnabled = value;
            OnPropertyChanged(nameof(IsEnabled));

            // Disabling the tile clears IsSelected, and that restores the category background.
            // Enabling it leaves the selection unchanged.
            if (!mIsEnabled)
            {
                IsSelected = false;
            }
        }
    }

    public bool IsSelected
    {
        get { return mIsSelected; }
        set
        {
            if (mIsSelected == value)
                return;
            mIsSelected = value;
            OnPropertyChanged(nameof(IsSelected));

            // Change the background color
            if (mIsSelected)
            {
                BackgroundColor = (Microsoft.Maui.Graphics.Color)mConverter.Convert(RecipeColorTypes.selectedRecipe, null, null, null);
            }
            else
            {
                BackgroundColor = (Microsoft.Maui.Graphics.Color)mConverter.Convert(mRecipeColor, null, null, null);
            }
        }
    }

    public string Name => mRecipeModel.Name;

    public RecipeColorTypes RecipeColor => mRecipeColor;

    public ToneRecipeInfo RecipeModel => mRecipeModel;

    /// <summary>
    /// The empty default handler lets ButtonClicked call Clicked(this) with no null check, even
    /// when nothing has subscribed.
    /// </summary>
    public event Action<ToneRecipeViewModel> Clicked = (ToneRecipeViewModel recipeType) => { };

    public Microsoft.Maui.Controls.Command ClickCommand { get; }

    private Microsoft.Maui.Graphics.Color mBackgroundColor;

    public ToneRecipeViewModel(ToneRecipeInfo recipeModel)
    {
        mRecipeModel = recipeModel;
        // The color category is fixed here, and RecipeColor only exposes it.
        mRecipeColor = Services.Converter.RecipeCategoryToColorConverter.Convert(mRecipeModel.RecipeType);
        // Set the Background color.
        BackgroundColor = (Microsoft.Maui.Graphics.Color)mConverter.Convert(mRecipeColor, null, null, null);

        ClickCommand = new Microsoft.Maui.Controls.Command(ButtonClicked);
    }

    private void ButtonClicked()
    {
        // IsEnabled starts as false, so clicks do nothing until a caller enables the tile. For
        // example, clicking an enabled, unselected tile sets IsSelected to true, shows the
        // selected color and raises Clicked. A second click restores the category color and raises
        // Clicked again.
        if (IsEnabled)
        {
            IsSelected = !IsSelected;
            // Clicked is raised after the toggle, so subscribers read the new IsSelected value.
            Clicked(this);
        }
    }
}
