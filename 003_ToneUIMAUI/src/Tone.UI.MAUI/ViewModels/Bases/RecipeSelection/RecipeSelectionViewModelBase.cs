/*
 * Shows recipes for picking, either in fixed lists handed in by an owner or loaded per user
 * category from folders. Open reloads the lists, enables every recipe and attaches the click
 * handler. Collapse disables the recipes and detaches the handler. A click raises Selected with
 * the recipe's info and then closes the list, which also raises Closed.
 */
using System;
using System.Collections.ObjectModel;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Models;

namespace Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;

/// <summary>
/// Lists of recipes to pick one from: a picked recipe is raised as Selected and the list closes.
/// </summary>
public abstract class RecipeSelectionViewModelBase : MenuViewModel
{
    #region Events

    /// <summary>
    /// Declared with new, this hides the base class's Closed. Handlers added through a
    /// MenuViewModel reference attach to the base event, while Close raises this one.
    /// </summary>
    public new event Action Closed = delegate { };
    public event Action<ToneRecipeInfo> Selected = delegate { };

    #endregion

    #region Fields

    private CategoryManager mCategoryManager;
    /// <summary>
    /// Given a category name, returns the recipe info for that category.
    /// </summary>
    private Func<string, ToneRecipeInfo[]> mLoadRecipeInfo;
    private ObservableCollection<string> mCategories;
    /// <summary>
    /// One collection per category slot. Slot i holds the recipes of Categories[i].
    /// </summary>
    protected ObservableCollection<ToneRecipeViewModel>[] mRecipes;

    #endregion

    #region Properties

    public ObservableCollection<string> Categories
    {
        get => mCategories;
        set
        {
            if (Equals(mCategories, value))
                return;

            mCategories = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Recipes that their owner loads and keeps.
    /// </summary>
    protected RecipeSelectionViewModelBase(ObservableCollection<ToneRecipeViewModel>[] recipes)
    {
        // With no category manager, LoadRecipes does nothing, and the owner's collections are
        // shown as given.
        mRecipes = recipes;
    }

    /// <summary>
    /// Recipes loaded per user category, the categories being the folders under location.
    /// </summary>
    protected RecipeSelectionViewModelBase(string location, Func<string, ToneRecipeInfo[]> loadRecipeInfo)
    {
        mCategoryManager = new CategoryManager(location);
        mLoadRecipeInfo = loadRecipeInfo;

        // Every slot exists up front, up to MaxCategories, and each is only cleared on reload,
        // never replaced, so bindings to a slot stay valid.
        mRecipes = new ObservableCollection<ToneRecipeViewModel>[mCategoryManager.MaxCategories];
        for (int i = 0; i < mCategoryManager.MaxCategories; i++)
        {
            mRecipes[i] = new ObservableCollection<ToneRecipeViewModel>();
        }

        LoadRecipes();
    }

    #endregion

    #region Base Overrides

    public override void Open()
    {
        IsOpen = true;

        // Reloads first, so enabling and handler registration apply to the fresh recipe view
        // models.
        LoadRecipes();
        SetEnable(true);
        // Removes the handler before adding it, so a recipe that survived from an earlier Open
        // holds it only once.
        UnregisterSelectionHandler();
        RegisterSelectionHandler();
    }

    public override void Close()
    {
        Collapse();

        Closed.Invoke();
    }

    /// <summary>
    /// Hides the list without raising Closed, unlike Close.
    /// </summary>
    public override void Collapse()
    {
        SetEnable(false);
        UnregisterSelectionHandler();

        IsOpen = false;
    }

    #endregion

    #region Helper Functions

    private void LoadRecipes()
    {
        if (mCategoryManager == null)
            return;

        // Categories is replaced with a new collection, which raises its property change.
        Categories = new ObservableCollection<string>(mCategoryManager.LoadCategories());
        foreach (var recipes in mRecipes)
        {
            recipes.Clear();
        }
        // Category i fills slot i. A category with no recipes leaves its slot empty after the
        // clear above.
        for (int i = 0; i < Categories.Count; i++)
        {
            foreach (var recipe in mLoadRecipeInfo(Categories[i]))
            {
                mRecipes[i].Add(new ToneRecipeViewModel(recipe));
            }
        }
    }

    private void SetEnable(bool isEnable)
    {
        foreach (var recipes in mRecipes)
        {
            foreach (ToneRecipeViewModel recipe in recipes)
            {
                recipe.IsEnabled = isEnable;
            }
        }
    }

    private void RegisterSelectionHandler()
    {
        foreach (var recipes in mRecipes)
        {
            foreach (ToneRecipeViewModel recipe in recipes)
            {
                recipe.Clicked += RecipeSelected;
            }
        }
    }

    private void UnregisterSelectionHandler()
    {
        foreach (var recipes in mRecipes)
        {
            foreach (ToneRecipeViewModel recipe in recipes)
            {
                recipe.Clicked -= RecipeSelected;
            }
        }
    }

    /// <summary>
    /// Selected is raised before Close, so its handlers run while the list is still open and before
    /// Closed is raised.
    /// </summary>
    private void RecipeSelected(ToneRecipeViewModel recipe)
    {
        Selected.Invoke(recipe.RecipeModel);
        Close();
    }

    #endregion
}
