/*
 * Shows four recipe buttons, each holding a brewing recipe for slot 0-3 as primary and a water
 * recipe for slot 4-7 as secondary, and reports clicks and display state to its owner. It follows
 * the machine list's selection. One machine shows that machine's recipes and raises RecipesShown;
 * no machine clears the buttons and several put them in a choose-recipe state, and both of these
 * raise NoRecipesShown. The brew/water toggle switches every button between its primary and
 * secondary view.
 */
using System;
using System.Runtime.CompilerServices;

using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;

using Tone.UI.MAUI.ViewModels.Bases.Machine;

namespace Tone.UI.MAUI.Touch04;

public class MachineRecipesViewModel : BaseViewModel
{
    #region Events

    /// <summary>
    /// Each event starts with an empty handler so Invoke can be called without a null check.
    /// </summary>
    public event Action<int> RecipeSelected = recipeNumber => { };
    public event Action RecipesShown = () => { };
    public event Action NoRecipesShown = () => { };

    #endregion;
    #region Constants

    private const int nButtons = 4;

    #endregion;
    #region Fields

    private MachineListViewModel mMachineList;
    /// <summary>
    /// Holds the same four buttons as RecipeButton0-3 so loops and slot numbers can address them by
    /// index.
    /// </summary>
    private RecipeSelectionButtonViewModel[] mRecipeButtons = new RecipeSelectionButtonViewModel[nButtons];

    private RecipeSelectionButtonViewModel? _recipe0Button;
    private RecipeSelectionButtonViewModel? _recipe1Button;
    private RecipeSelectionButtonViewModel? _recipe2Button;
    private RecipeSelectionButtonViewModel? _recipe3Button;
    private TwoWayToggleButtonViewModel? _brewingToWaterButton;
    private string? _setName = "";

    #endregion;
    #region Properties

    public string? SetName
    {
        get { return _setName; }
        set
        {
            if (string.Equals(_setName, value, StringComparison.Ordinal))
                return;

            _setName = value;
            OnPropertyChanged();
        }
    }

    public RecipeSelectionButtonViewModel RecipeButton0
    {
        get => _recipe0Button!;
        set
        {
            if (Equals(_recipe0Button, value))
                return;

            _recipe0Button = value;
            OnPropertyChanged();
        }
    }

    public RecipeSelectionButtonViewModel RecipeButton1
    {
        get => _recipe1Button!;
        set
        {
            if (Equals(_recipe1Button, value))
                return;

            _recipe1Button = value;
            OnPropertyChanged();
        }
    }

    public RecipeSelectionButtonViewModel RecipeButton2
    {
        get => _recipe2Button!;
        set
        {
            if (Equals(_recipe2Button, value))
                return;

            _recipe2Button = value;
            OnPropertyChanged();
        }
    }

    public RecipeSelectionButtonViewModel RecipeButton3
    {
        get => _recipe3Button!;
        set
        {
            if (Equals(_recipe3Button, value))
                return;

            _recipe3Button = value;
            OnPropertyChanged();
        }
    }

    public TwoWayToggleButtonViewModel BrewToWaterToggleButton
    {
        get => _brewingToWaterButton!;
        set
        {
            if (Equals(_brewingToWaterButton, value))
                return;

            _brewingToWaterButton = value;
            OnPropertyChanged();
        }
    }

    #endregion;

    public MachineRecipesViewModel(MachineListViewModel machineListViewModel)
    {
        mMachineList = machineListViewModel;
        mMachineList.SelectedMachinesChanged += SelectedMachinesChanged;

        RecipeButton0 = new RecipeSelectionButtonViewModel(0);
        mRecipeButtons[0] = RecipeButton0;
        RecipeButton1 = new RecipeSelectionButtonViewModel(1);
        mRecipeButtons[1] = RecipeButton1;
        RecipeButton2 = new RecipeSelectionButtonViewModel(2);
        mRecipeButtons[2] = RecipeButton2;
        RecipeButton3 = new RecipeSelectionButtonViewModel(3);
        mRecipeButtons[3] = RecipeButton3;

        for (int i = 0; i < nButtons; i++)
        {
            mRecipeButtons[i].Clicked += SelectRecipe;
            // Buttons start empty until a selection or Open fills or clears them.
            mRecipeButtons[i].ClearRecipes();
        }


        BrewToWaterToggleButton = new TwoWayToggleButtonViewModel();
        BrewToWaterToggleButton.LeftClicked += ShowBrewingRecipes;
        BrewToWaterToggleButton.RightClicked += ShowWaterRecipe;
    }

    /// <summary>
    /// Opening always starts from an empty state, with no set name and no recipes shown.
    /// </summary>
    public void Open()
    {
        ShowNothing();
    }

    /// <summary>
    /// Slots 0-3 update a button's primary recipe and higher slots its secondary one; for example
    /// Number 5 updates the secondary recipe of button 5 % 4 = 1.
    /// </summary>
    public void UpdateRecipe(Touch04Recipe recipe)
    {
        if (recipe.Number < nButtons)
        {
            mRecipeButtons[recipe.Number % nButtons].UpdatePrimaryRecipe(recipe.Name, recipe.RecipeType);
        }
        else
        {
            mRecipeButtons[recipe.Number % nButtons].UpdateSecondaryRecipe(recipe.Name, recipe.RecipeType);
        }
    }

    /// <summary>
    /// Only the brewing (primary) recipes count; a set is complete with water slots still empty.
    /// </summary>
    public bool IsSetComplete()
    {
        bool hasAllRecipes = true;
        for (int i = 0; i < 4; i++)
        {
            if (!mRecipeButtons[i].HasPrimaryRecipe)
            {
                hasAllRecipes = false;
            }
        }

        return hasAllRecipes;
    }

    void SelectRecipe(RecipeSelectionButtonViewModel recipeButton)
    {
        // Passes the button index 0-3 that the button was constructed with.
        RecipeSelected.Invoke(recipeButton.Index);
    }

    void SelectedMachinesChanged(ToneMachineViewModel[] selectedMachines)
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

    /// <summary>
    /// The machine's recipe array must hold at least eight Touch04Recipe entries, with water
    /// recipes at i + 4.
    /// </summary>
    void ShowRecipesOfMachine(ToneMachineViewModel machine)
    {
        SetName = machine.Model.SetName;
        for (int i = 0; i < nButtons; i++)
        {
            Touch04Recipe primaryRecipe = (Touch04Recipe)machine.Model.Recipes[i];
            Touch04Recipe secondaryRecipe = (Touch04Recipe)machine.Model.Recipes[i + 4];
            mRecipeButtons[i].UpdatePrimaryRecipe(primaryRecipe.Name, primaryRecipe.RecipeType);
            mRecipeButtons[i].UpdateSecondaryRecipe(secondaryRecipe.Name, secondaryRecipe.RecipeType);
        }

        RecipesShown.Invoke();
    }

    void ShowBrewingRecipes()
    {
        for (int i = 0; i < nButtons; i++)
        {
            mRecipeButtons[i].ShowPrimaryRecipe();
        }
    }

    void ShowWaterRecipe()
    {
        for (int i = 0; i < nButtons; i++)
        {
            mRecipeButtons[i].ShowSecondaryRecipe();
        }
    }

    void ShowNothing()
    {
        SetName = "";
        for (int i = 0; i < nButtons; i++)
        {
            mRecipeButtons[i].ClearRecipes();
        }
        NoRecipesShown.Invoke();
    }

    /// <summary>
    /// Several selected machines have no common recipes to show, so each button asks for a choice
    /// and the set name is cleared.
    /// </summary>
    void ShowChooseRecipe()
    {
        SetName = "";
        for (int i = 0; i < nButtons; i++)
        {
            mRecipeButtons[i].ShowChooseRecipe();
        }
        NoRecipesShown.Invoke();
    }
}
