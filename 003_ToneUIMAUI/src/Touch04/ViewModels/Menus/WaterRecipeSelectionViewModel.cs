/*
 * Lists water recipes grouped by category. Each slot of WaterRecipes holds the recipes of the
 * category at the same index in Categories. Every Open reloads categories and recipes from
 * storage, enables the items and wires their Clicked events. A click raises Selected with the
 * recipe's model and then closes this menu, raising Closed. Slots are fixed at construction to the
 * category manager's MaxCategories.
 */
using System;
using System.Collections.ObjectModel;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Water;
using Tone.Recipe.Models;

namespace Tone.UI.MAUI.Touch04;

public class WaterRecipeSelectionViewModel : MenuViewModel
{
    #region Events

    public event Action Closed = delegate { };
    public event Action<ToneRecipeInfo> Selected = delegate { };

    #endregion

    #region Fields
    
    private Touch04PathService mPathService;
    private CategoryManager mCategoryManager;
    private WaterRecipeFileManger mRecipeFileManager;

    private ObservableCollection<string> _categories;
    private ObservableCollection<ToneRecipeViewModel>[] _waterRecipes;

    #endregion

    #region Properties

    public ObservableCollection<string> Categories
    {
        get => _categories;
        set
        {
            if (Equals(Categories, value))
                return;
            
            _categories = value;
            OnPropertyChanged(); 
        }
    }

    public ObservableCollection<ToneRecipeViewModel>[] WaterRecipes
    {
        get => _waterRecipes;
        set
        {
            if (Equals(WaterRecipes, value))
                return;
            
            _waterRecipes = value;
            OnPropertyChanged();
        }
    }

    #endregion
    
    #region Initialization

    /// <summary>
    /// Constructor
    /// </summary>
    public WaterRecipeSelectionViewModel(WaterRecipeFileManger recipeFileManager, PathServiceBase pathService)
    {
        mRecipeFileManager = recipeFileManager;
        // The base path service is cast to the Touch04 type for WaterRecipeLocation. Any other
        // PathServiceBase would throw InvalidCastException here.
        mPathService = (Touch04PathService)pathService;
        mCategoryManager = new CategoryManager(mPathService.WaterRecipeLocation);

        // LoadRecipes fills slot i for category i, so Categories.Count must not exceed this
        // length.
        WaterRecipes = new ObservableCollection<ToneRecipeViewModel>[mCategoryManager.MaxCategories];
        for (int i = 0; i < mCategoryManager.MaxCategories; i++)
        {
            WaterRecipes[i] = new ObservableCollection<ToneRecipeViewModel>();
        }

        LoadCategories();
        // Loading here fills the lists before the first Open; the items stay unwired until Open
        // registers their handlers.
        LoadRecipes();
    }

    #endregion
    
    #region Base Overrides

    public override void Open()
    {
        IsOpen = true;
        
        LoadCategories();
        LoadRecipes();
        SetEnable(true);
        // Removing before adding keeps each recipe subscribed once, so a single click raises
        // Selected only one time.
        UnregisterSelctionHandler();
        RegisterSelctionHandler();
    }

    public override void Close()
    {
        // The items are disabled before Closed is raised, so handlers of Closed already see them
        // inactive.
        SetEnable(false);
        
        IsOpen = false;
        
        Closed.Invoke();
    }

    public override void Collapse()
    {
        IsOpen = false;
    }
    
    #endregion
    
    #region Helper Functions

    private void LoadCategories()
    {
        Categories = new ObservableCollection<string>(mCategoryManager.LoadCategories());
    }
    
    /// <summary>
    /// Slots beyond Categories.Count stay empty after the clear. Example: with 3 categories, slots
    /// 0–2 are refilled and the rest are only cleared.
    /// </summary>
    private void LoadRecipes()
    {
        ClearRecipes();
        for (int i = 0; i < Categories.Count; i++)
        {
            foreach (var recipe in mRecipeFileManager.LoadRecipeInfo(Categories[i]))
            {
                WaterRecipes[i].Add(new ToneRecipeViewModel(recipe));
            }
        }
    }
    
    private void ClearRecipes()
    {
        for (int i = 0; i < WaterRecipes.Length; i++)
        {
            WaterRecipes[i].Clear();
        }
    }

    private void SetEnable(bool isEnable)
    {
        for (int i = 0; i < WaterRecipes.Length; i++)
        {
            foreach (ToneRecipeViewModel recipe in WaterRecipes[i])
            {
                recipe.IsEnabled = isEnable;
            }
        }
    }

    private void RegisterSelctionHandler()
    {
        for (int i = 0; i < WaterRecipes.Length; i++)
        {
            foreach (ToneRecipeViewModel recipe in WaterRecipes[i])
            {
                recipe.Clicked += RecipeSelected;
            }
        }
    }
    
    private void UnregisterSelctionHandler()
    {
        for (int i = 0; i < WaterRecipes.Length; i++)
        {
            foreach (ToneRecipeViewModel recipe in WaterRecipes[i])
            {
                recipe.Clicked -= RecipeSelected;
            }
        }
    }
    
    /// <summary>
    /// Selected is raised before Close, so listeners receive the recipe while this menu is still
    /// open.
    /// </summary>
    private void RecipeSelected(ToneRecipeViewModel recipe)
    {
        Selected.Invoke(recipe.RecipeModel);
        Close();
    }
    
    #endregion
}
