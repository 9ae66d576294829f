/*
 * Shows the four recipe slots of whichever machines are selected in the machine list. A single
 * selection shows that machine's set name and recipes, no selection blanks the slots, and several
 * selections show a choose-recipe prompt. Clicking a slot reports its index through
 * RecipeSelected. RecipesShown and NoRecipesShown tell listeners which of these states is on
 * screen.
 */
using System;
using Tone.Recipe.Models.Touch03;
using Tone.UI.MAUI.ViewModels.Bases.Machine;

namespace Tone.UI.MAUI.ViewModels.Touch03.MachineMenu;

public class MachineRecipesViewModel : BaseViewModel
{

    /// <summary>
    /// The events start with empty handlers, so Invoke can be called without a null check.
    /// </summary>
    public event Action<int> RecipeSelected = recipeNumber => { };
    public event Action RecipesShown = () => { };
    public event Action NoRecipesShown = () => { };
    private const int nRecipes = 4;

    private MachineListViewModel mMachineList;
    public string SetName { get => mSetName; set { if (string.Equals(mSetName, value, StringComparison.Ordinal)) { return; } mSetName = value; OnPropertyChanged(nameof(SetName)); } }
    public RecipeSelectionButtonViewModel RecipeButton0 { get => mRecipeButton0; set { if (Equals(mRecipeButton0, value)) { return; } mRecipeButton0 = value; OnPropertyChanged(nameof(RecipeButton0)); } }
    public RecipeSelectionButtonViewModel RecipeButton1 { get => mRecipeButton1; set { if (Equals(mRecipeButton1, value)) { return; } mRecipeButton1 = value; OnPropertyChanged(nameof(RecipeButton1)); } }
    public RecipeSelectionButtonViewModel RecipeButton2 { get => mRecipeButton2; set { if (Equals(mRecipeButton2, value)) { return; } mRecipeButton2 = value; OnPropertyChanged(nameof(RecipeButton2)); } }
    public RecipeSelectionButtonViewModel RecipeButton3 { get => mRecipeButton3; set { if (Equals(mRecipeButton3, value)) { return; } mRecipeButton3 = value; OnPropertyChanged(nameof(RecipeButton3)); } }

    /// <summary>
    /// Holds the same four button instances as the bound properties, so loops can reach them by
    /// index 0 to 3.
    /// </summary>
    private RecipeSelectionButtonViewModel[] mRecipeButtons = new RecipeSelectionButtonViewModel[nRecipes];
    private string mSetName = "";
    private RecipeSelectionButtonViewModel mRecipeButton0;
    private RecipeSelectionButtonViewModel mRecipeButton1;
    private RecipeSelectionButtonViewModel mRecipeButton2;
    private RecipeSelectionButtonViewModel mRecipeButton3;

    public MachineRecipesViewModel(MachineListViewModel machineListViewModel)
    {
        mMachineList = machineListViewModel;
        // The subscription keeps this view in step with the machine list from construction on.
        mMachineList.SelectedMachinesChanged += SelectedMachinesChanged;

        this.RecipeButton0 = new RecipeSelectionButtonViewModel(0);
        mRecipeButtons[0] = RecipeButton0;
        this.RecipeButton1 = new RecipeSelectionButtonViewModel(1);
        mRecipeButtons[1] = RecipeButton1;
        this.RecipeButton2 = new RecipeSelectionButtonViewModel(2);
        mRecipeButtons[2] = RecipeButton2;
        this.RecipeButton3 = new RecipeSelectionButtonViewModel(3);
        mRecipeButtons[3] = RecipeButton3;

        for (int i = 0; i < nRecipes; i++)
        {
            mRecipeButtons[i].Clicked += SelectRecipe;
            // Each slot starts blank without raising NoRecipesShown.
            mRecipeButtons[i].ShowNothing();
        }
    }

    /// <summary>
    /// Opening always blanks the slots, whatever is currently selected.
    /// </summary>
    public void Open()
    {
        ShowNothing();
    }

    /// <summary>
    /// recipeNumber must be 0 to 3, or the array index throws. RecipesShown is not raised here.
    /// </summary>
    public void ShowRecipe(int recipeNumber, Touch03Recipe recipe)
    {
        mRecipeButtons[recipeNumber].ShowRecipe(recipe.Name, recipe.RecipeType);
    }

    /// <summary>
    /// True only if all four slots hold a recipe.
    /// </summary>
    public bool IsSetComplete()
    {
        bool isComplete = true;
        for (int i = 0; i < nRecipes; i++)
        {
            if (!mRecipeButtons[i].HasRecipe)
            {
                isComplete = false;
            }
        }
        return isComplete;
    }

    private void SelectRecipe(RecipeSelectionButtonViewModel recipeButton)
    {
        RecipeSelected.Invoke(recipeButton.Index);
    }

    /// <summary>
    /// Any selection count reaches exactly one of the three branches.
    /// </summary>
    private void SelectedMachinesChanged(ToneMachineViewModel[] selectedMachines)
    {
        if (selectedMachines.Length == 1)
        {
            ShowRecipesOfMachine(selectedMachines[0]);
        }
        else if (selectedMachines.Length == 0)
        {
            ShowNothing();
        }
        else if (selectedMachines.Length > 1)
        {
            ShowChooseRecipe();
        }
    }

    private void ShowRecipesOfMachine(ToneMachineViewModel machine)
    {
        this.SetName = machine.Model.SetName;
        for (int i = 0; i < nRecipes; i++)
        {
            // Reads Recipes[0] to Recipes[3], so the machine model must hold at least four
            // recipes.
            mRecipeButtons[i].ShowRecipe(machine.Model.Recipes[i].Name, machine.Model.Recipes[i].RecipeType);
        }
        RecipesShown.Invoke();
    }

    private void ShowNothing()
    {
        SetName = "";
        for (int i = 0; i < nRecipes; i++)
        {
            mRecipeButtons[i].ShowNothing();
        }
        NoRecipesShown.Invoke();
    }

    /// <summary>
    /// Also raises NoRecipesShown, since no single machine's recipes are on screen.
    /// </summary>
    private void ShowChooseRecipe()
    {
        SetName = "";
        for (int i = 0; i < nRecipes; i++)
        {
            mRecipeButtons[i].ShowChooseRecipe();
        }
        NoRecipesShown.Invoke();
    }
}
