/*
 * Backs one recipe-slot button that can hold two recipes, a primary and a secondary. It shows one
 * of them large through PrimaryContent and the other small through SecondaryContent. mShowPrimary
 * records which recipe is in front: the Update methods store a recipe and redraw in the current
 * mode, while ShowPrimaryRecipe and ShowSecondaryRecipe switch the mode. HasRecipe follows whether
 * the front recipe exists and flips two opacities, so the view shows either the recipe layer or
 * the empty layer. Clicks go from ClickCommand to the Clicked event, which passes the button
 * itself.
 */
using Tone.Recipe.Models;
using Tone.UI.MAUI.Services.Converter;
using Tone.UI.MAUI.ViewModels.Bases;
using Tone.UI.MAUI.Models;

namespace Tone.UI.MAUI.Touch04;

public class RecipeSelectionButtonViewModel : BaseViewModel
{
    private bool mShowPrimary = true;
    private bool mHasRecipe = false;
    private bool mHasPrimary = false;
    private bool mHasSecondary = false;
    private string? mPrimaryRecipeName = null;
    private RecipeTypes mPrimaryRecipeType;
    private string? mSecondaryRecipeName = null;
    private RecipeTypes mSecondaryRecipeType;

    /// <summary>
    /// Starts with an empty handler, so Invoke in ButtonClicked always has at least one target even
    /// with no subscribers.
    /// </summary>
    public event Action<RecipeSelectionButtonViewModel> Clicked = (RecipeSelectionButtonViewModel button) => { };
    public bool ShowPrimary => mShowPrimary;
    private string primaryContent;

    public string PrimaryContent
    {
        get => primaryContent;
        set
        {
            if (string.Equals(primaryContent, value, StringComparison.Ordinal)) return;
            primaryContent = value;
            OnPropertyChanged(nameof(PrimaryContent));
        }
    }
    private string secondaryContent;

    public string SecondaryContent
    {
        get => secondaryContent;
        set
        {
            if (string.Equals(secondaryContent, value, StringComparison.Ordinal)) return;
            secondaryContent = value;
            OnPropertyChanged(nameof(SecondaryContent));
        }
    }
    public bool HasRecipe
    {
        get => mHasRecipe;
        set
        {
            if (mHasRecipe == value) return;
            mHasRecipe = value;
            OnPropertyChanged(nameof(HasRecipe));
            // The two opacities are always opposites, 1 and 0. Within this class they are set only
            // here.
            if (mHasRecipe)
            {
                ShowRecipeOpacity = 1;
                ShowNoRecipeOpacity = 0;
            }
            else
            {
                ShowRecipeOpacity = 0;
                ShowNoRecipeOpacity = 1;
            }
        }
    }
    public bool HasPrimaryRecipe => mHasPrimary;

    private int index;

    public int Index
    {
        get => index;
        set
        {
            if (index == value) return;
            index = value;
            OnPropertyChanged(nameof(Index));
        }
    }

    private RecipeColorTypes primaryRecipeColor;

    public RecipeColorTypes PrimaryRecipeColor
    {
        get => primaryRecipeColor;
        set
        {
            if (primaryRecipeColor == value) return;
            primaryRecipeColor = value;
            OnPropertyChanged(nameof(PrimaryRecipeColor));
        }
    }
    private RecipeColorTypes secondaryRecipeColor;

    public RecipeColorTypes SecondaryRecipeColor
    {
        get => secondaryRecipeColor;
        set
        {
            if (secondaryRecipeColor == value) return;
            secondaryRecipeColor = value;
            OnPropertyChanged(nameof(SecondaryRecipeColor));
        }
    }

    private double showRecipeOpacity;

    public double ShowRecipeOpacity
    {
        get => showRecipeOpacity;
        set
        {
            if (showRecipeOpacity == value) return;
            showRecipeOpacity = value;
            OnPropertyChanged(nameof(ShowRecipeOpacity));
        }
    }
    /// <summary>
    /// Starts at 1 because HasRecipe begins false. The constructor's ClearRecipes sets it to false
    /// again, which the setter ignores, so these initial values are what the view first sees.
    /// </summary>
    private double showNoRecipeOpacity = 1;

    public double ShowNoRecipeOpacity
    {
        get => showNoRecipeOpacity;
        set
        {
            if (showNoRecipeOpacity == value) return;
            showNoRecipeOpacity = value;
            OnPropertyChanged(nameof(ShowNoRecipeOpacity));
        }
    }

    public RecipeSelectionButtonViewModel(
        int index)
    {
        Index = index;
        ClickCommand = new Command(ButtonClicked);
        ClearRecipes();
    }

    /// <summary>
    /// Marks the primary slot as filled and redraws in the current mode. If the secondary is in
    /// front, the new primary appears in the small slot.
    /// </summary>
    public void UpdatePrimaryRecipe(string primaryRecipeName, RecipeTypes primaryRecipeType)
    {
        mPrimaryRecipeName = primaryRecipeName;
        mPrimaryRecipeType = primaryRecipeType;
        mHasPrimary = true;
        HasRecipe = true;
        if (mShowPrimary)
        {
            ShowPrimaryRecipe();
        }
        else
        {
            ShowSecondaryRecipe();
        }
    }

    public void UpdateSecondaryRecipe(string recipeName, RecipeTypes recipeType)
    {
        mSecondaryRecipeName = recipeName;
        mSecondaryRecipeType = recipeType;
        mHasSecondary = true;
        // HasRecipe is set true here, but the Show call below evaluates it again. In primary mode
        // with no primary stored, it ends up false even though a secondary was just added.
        HasRecipe = true;
        if (mShowPrimary)
        {
            ShowPrimaryRecipe();
        }
        else
        {
            ShowSecondaryRecipe();
        }
    }

    /// <summary>
    /// Shows a placeholder without clearing the stored recipes, so a later Show call brings them
    /// back.
    /// </summary>
    public void ShowChooseRecipe()
    {
        PrimaryContent = "Choose\n recipe";
        PrimaryRecipeColor = RecipeColorTypes.none;
        HasRecipe = false;
    }


    public void ClearRecipes()
    {
        mPrimaryRecipeName = "";
        PrimaryContent = "";
        mPrimaryRecipeName = "";
        SecondaryContent = "";
        mHasPrimary = false;
        mHasSecondary = false;
        HasRecipe = false;
    }

    /// <summary>
    /// The front shows the primary name passed through FormatContent. The back shows the secondary
    /// name unformatted.
    /// </summary>
    public void ShowPrimaryRecipe()
    {
        mShowPrimary = true;
        if (mHasPrimary)
        {
            PrimaryContent = FormatContent(mPrimaryRecipeName);
            PrimaryRecipeColor = RecipeCategoryToColorConverter.Convert(mPrimaryRecipeType);
            HasRecipe = true;
        }
        else
        {
            PrimaryContent = "";
            HasRecipe = false;
        }
        if (mHasSecondary)
        {
            SecondaryContent = mSecondaryRecipeName;
            SecondaryRecipeColor = RecipeCategoryToColorConverter.Convert(mSecondaryRecipeType);
        }
        else
        {
            SecondaryContent = "";
        }
    }

    /// <summary>
    /// Mirror of ShowPrimaryRecipe, with the secondary in front. HasRecipe ends up reflecting the
    /// secondary because its branch runs last: primary set and secondary empty gives HasRecipe
    /// false.
    /// </summary>
    public void ShowSecondaryRecipe()
    {
        mShowPrimary = false;
        if (mHasPrimary)
        {
            SecondaryContent = mPrimaryRecipeName;
            SecondaryRecipeColor = RecipeCategoryToColorConverter.Convert(mPrimaryRecipeType);
            HasRecipe = true;
        }
        else
        {
            SecondaryContent = "";
        }
        if (mHasSecondary)
        {
            PrimaryContent = FormatContent(mSecondaryRecipeName);
            PrimaryRecipeColor = RecipeCategoryToColorConverter.Convert(mSecondaryRecipeType);
            HasRecipe = true;
        }
        else
        {
            PrimaryContent = "";
            HasRecipe = false;
        }
    }

    private void ButtonClicked()
    {
        Clicked.Invoke(this);
    }

    public virtual Command ClickCommand { get; }

    /// <summary>
    /// Names with at most three spaces are broken into one word per line, so "Dark Roast Morning"
    /// (2 spaces) becomes three lines. A name with four spaces stays on one line, and a name
    /// without spaces is unchanged.
    /// </summary>
    private string FormatContent(string content)
    {
        char space = ' ';
        if (content.Count(f => f == space) <= 3)
        {
            content = content.Replace(" ", "\n");
        }

        return content;

    }
}
