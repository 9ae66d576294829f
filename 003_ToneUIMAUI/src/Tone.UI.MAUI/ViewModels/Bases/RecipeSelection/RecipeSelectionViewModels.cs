/*
 * Exposes recipe lists for selection through three view models over RecipeSelectionViewModelBase,
 * which holds mRecipes, an array of observable collections of recipe view models. Each subclass
 * republishes that array under its own property name. The basic one hands the base a ready-made
 * array. The advanced and freestyle ones instead hand it a location from the path service and
 * their file manager's LoadRecipeInfo method, for the base constructor to use.
 */
using System.Collections.ObjectModel;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Freestyle;

namespace Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;

public class BasicRecipeSelectionViewModel : RecipeSelectionViewModelBase
{
    public ObservableCollection<ToneRecipeViewModel>[] BasicRecipes => mRecipes;

    public BasicRecipeSelectionViewModel(ObservableCollection<ToneRecipeViewModel>[] basicRecipes) : base(basicRecipes)
    {
    }
}

public class AdvancedRecipeSelectionViewModel : RecipeSelectionViewModelBase
{
    public ObservableCollection<ToneRecipeViewModel>[] AdvancedRecipes => mRecipes;

    public AdvancedRecipeSelectionViewModel(AdvancedRecipeFileManger recipeFileManager, PathServiceBase pathService)
        : base(pathService.AdvancedRecipeLocation, recipeFileManager.LoadRecipeInfo)
    {
    }
}

public class FreestyleRecipeSelectionViewModel : RecipeSelectionViewModelBase
{
    public ObservableCollection<ToneRecipeViewModel>[] FreestyleRecipes => mRecipes;

    public FreestyleRecipeSelectionViewModel(FreestyleRecipeFileManger recipeFileManager, PathServiceBase pathService)
        : base(pathService.FreestyleRecipeLocation, recipeFileManager.LoadRecipeInfo)
    {
    }
}
