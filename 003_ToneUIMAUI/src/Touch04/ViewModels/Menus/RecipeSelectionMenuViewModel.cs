/*
 * Hosts the four recipe pickers: proven, advanced, freestyle and water. A navigation bar switches
 * between them by name through mMenus. Open enables the first three tabs and OpenWater only the
 * water tab, each starting on its own page. Every child's Selected is passed on through this
 * menu's Selected event. Every child's Closed is wired to this menu's Close. Close collapses all
 * children and raises Closed once for the whole menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Database.Water;
using Tone.Recipe.Models;
using Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;

namespace Tone.UI.MAUI.Touch04;

public class RecipeSelectionMenuViewModel : MenuViewModel
{
    #region Events

    /// <summary>
    /// The empty delegates keep the invocation lists non-null, so the Invoke calls below need no
    /// null check.
    /// </summary>
    public event Action Opened = delegate { };
    public event Action Closed = delegate { };
    public event Action<ToneRecipeInfo> Selected = delegate { };

    #endregion

    #region Fields
    
    /// <summary>
    /// The keys must match the names given to the navigation, because ShowMenu looks menus up by
    /// the string the navigation reports.
    /// </summary>
    private Dictionary<string, MenuViewModel> mMenus = new();
    private RecipeSelectionNavigationViewModel _recipeSelectionNavigation;
    private BasicRecipeSelectionViewModel _basicRecipeSelection;
    private AdvancedRecipeSelectionViewModel _advancedRecipeSelection;
    private FreestyleRecipeSelectionViewModel _freestyleRecipeSelection;
    private WaterRecipeSelectionViewModel _waterRecipeSelection;

    #endregion

    #region Properties

    public RecipeSelectionNavigationViewModel RecipeSelectionNavigation
    {
        get => _recipeSelectionNavigation;
        set
        {
            if (Equals(_recipeSelectionNavigation, value))
                return;
            
            _recipeSelectionNavigation = value;
            OnPropertyChanged();
        }
    }
    
    public BasicRecipeSelectionViewModel BasicRecipeSelection
    {
        get => _basicRecipeSelection;
        set
        {
            if (Equals(_basicRecipeSelection, value))
                return;
            
            _basicRecipeSelection = value;
            OnPropertyChanged();
        }
    }
    
    public AdvancedRecipeSelectionViewModel AdvancedRecipeSelection
    {
        get => _advancedRecipeSelection;
        set
        {
            if (Equals(_advancedRecipeSelection, value))
                return;
            
            _advancedRecipeSelection = value;
            OnPropertyChanged();
        }
    }
    
    public FreestyleRecipeSelectionViewModel FreestyleRecipeSelection
    {
        get => _freestyleRecipeSelection;
        set
        {
            if (Equals(_freestyleRecipeSelection, value))
                return;
            
            _freestyleRecipeSelection = value;
            OnPropertyChanged();
        }
    }
    
    public WaterRecipeSelectionViewModel WaterRecipeSelection
    {
        get => _waterRecipeSelection;
        set
        {
            if (Equals(_waterRecipeSelection, value))
                return;
            
            _waterRecipeSelection = value;
            OnPropertyChanged();
        }
    }

    #endregion
    
    #region Initialization

    /// <summary>
    /// Constructor
    /// </summary>
    public RecipeSelectionMenuViewModel(ObservableCollection<ToneRecipeViewModel>[] basicRecipes,
        AdvancedRecipeFileManger advancedRecipeFileManager,
        FreestyleRecipeFileManger freestyleRecipeFileManager, WaterRecipeFileManger waterRecipeFileManager,
        PathServiceBase pathService)
    {
        // The order of these names fixes the button indices that Open and OpenWater use: index 3
        // is "water". A name with no matching mMenus entry would make ShowMenu throw
        // KeyNotFoundException.
        RecipeSelectionNavigation = new RecipeSelectionNavigationViewModel(new string[] { "proven", "advanced", "freestyle", "water" });
        RecipeSelectionNavigation.MenuSelected += ShowMenu;
        
        BasicRecipeSelection = new BasicRecipeSelectionViewModel(basicRecipes);
        // Closing any child closes this whole menu through Close, which in turn collapses every
        // child.
        BasicRecipeSelection.Closed += Close;
        // Each child's choice reaches listeners through this menu's single Selected event,
        // whichever page it came from.
        BasicRecipeSelection.Selected += RecipeSelected;
        mMenus["proven"] = BasicRecipeSelection;
            
        AdvancedRecipeSelection = new AdvancedRecipeSelectionViewModel(advancedRecipeFileManager, pathService);
        AdvancedRecipeSelection.Closed += Close;
        AdvancedRecipeSelection.Selected += RecipeSelected;
        mMenus["advanced"] = AdvancedRecipeSelection;
        
        FreestyleRecipeSelection = new FreestyleRecipeSelectionViewModel(freestyleRecipeFileManager, pathService);
        FreestyleRecipeSelection.Closed += Close;
        FreestyleRecipeSelection.Selected += RecipeSelected;
        mMenus["freestyle"] = FreestyleRecipeSelection;
        
        WaterRecipeSelection = new WaterRecipeSelectionViewModel(waterRecipeFileManager, pathService);
        WaterRecipeSelection.Closed += Close;
        WaterRecipeSelection.Selected += RecipeSelected;
        mMenus["water"] = WaterRecipeSelection;
    }

    #endregion
    
    #region Base Overrides

    public override void Open()
    {
        IsOpen = true;

        // The water tab is disabled here, so this entry point offers only the proven, advanced and
        // freestyle pages.
        RecipeSelectionNavigation.MenuButtons[0].IsEnabled = true;
        RecipeSelectionNavigation.MenuButtons[1].IsEnabled = true;
        RecipeSelectionNavigation.MenuButtons[2].IsEnabled = true;
        RecipeSelectionNavigation.MenuButtons[3].IsEnabled = false;
        // The first page, "proven", is selected, matching the BasicRecipeSelection page opened
        // next.
        RecipeSelectionNavigation.SelectFirst();
        
        BasicRecipeSelection.Open();
        
        Opened.Invoke();
    }
    
    public void OpenWater()
    {
        IsOpen = true;

        // This is the mirror of Open: only the water tab stays usable, and SelectLast lands on it
        // because "water" is the last name.
        RecipeSelectionNavigation.MenuButtons[0].IsEnabled = false;
        RecipeSelectionNavigation.MenuButtons[1].IsEnabled = false;
        RecipeSelectionNavigation.MenuButtons[2].IsEnabled = false;
        RecipeSelectionNavigation.MenuButtons[3].IsEnabled = true;
        RecipeSelectionNavigation.SelectLast();
        
        WaterRecipeSelection.Open();
        
        Opened.Invoke();
    }
    
    /// <summary>
    /// The children are collapsed rather than closed. The water child's Close raises its own
    /// Closed, which is wired back to this method, so calling Close here would re-enter it.
    /// </summary>
    public override void Close()
    {
        IsOpen = false;

        BasicRecipeSelection.Collapse();
        AdvancedRecipeSelection.Collapse();
        FreestyleRecipeSelection.Collapse();
        WaterRecipeSelection.Collapse();
        
        Closed.Invoke();
    }

    /// <summary>
    /// Unlike Close, this only hides the menu: the children keep their state and no Closed event is
    /// raised.
    /// </summary>
    public override void Collapse()
    {
        IsOpen = false;
    }
    
    #endregion
    
    #region Helper Functions

    /// <summary>
    /// Every page is collapsed first so that only the requested page is open. Example: choosing
    /// "advanced" collapses all four pages, then opens AdvancedRecipeSelection.
    /// </summary>
    private void ShowMenu(string menu)
    {
        foreach (var keyValuePair in mMenus)
        {
            keyValuePair.Value.Collapse();
        }
        
        mMenus[menu].Open();
    }

    /// <summary>
    /// The recipe is passed on unchanged; closing after a pick is left to the child that raised it.
    /// </summary>
    private void RecipeSelected(ToneRecipeInfo recipe)
    {
        Selected.Invoke(recipe);
    }

    #endregion
}
