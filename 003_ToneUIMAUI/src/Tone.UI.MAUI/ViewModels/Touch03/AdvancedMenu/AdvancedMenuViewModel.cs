/*
 * Drives the advanced brew-recipe screen, where a target water volume is split across blooming,
 * turbulence and development phases with delays between them, shown as a pulse plot and a total
 * time, and saved to or loaded from the file manager. The constructor builds every input control.
 * It wires their VolumeChanged events to handlers that hand out the remaining water, and their
 * InputChanged events to the plot refresh. The five phase controls are bundled into one
 * pulse-service input that feeds both the plot and the saved recipe. Saving validates, builds and
 * stores a recipe, asking the user before overwriting a name clash, while loading pushes a stored
 * recipe back into the controls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.UI.MAUI.Models.Advanced;
using Tone.UI.MAUI.Services.Advanced;
using Tone.UI.MAUI.ViewModels.Bases.Advanced;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;
using Tone.Recipe.Values.Touch03;
using Tone.Recipe.Creation.Advanced.Touch03;
using Tone.UI.MAUI.Services.Advanced.Touch03;
using Tone.Recipe.Database;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;
using Tone.UI.MAUI.ViewModels.Touch03.AdvancedMenu.Controls;
using Tone.Recipe.Values;

namespace Tone.UI.MAUI.ViewModels.Touch03.AdvancedMenu;

public class AdvancedMenuViewModel : MenuViewModel
{
    public bool IsMainMenuOpen { get => mIsMainMenuOpen; set { if (mIsMainMenuOpen == value) { return; } mIsMainMenuOpen = value; OnPropertyChanged(nameof(IsMainMenuOpen)); } }

    public BrewInputViewModel BrewInput { get => mBrewInput; set { if (Equals(mBrewInput, value)) { return; } mBrewInput = value; OnPropertyChanged(nameof(BrewInput)); } }
    public ClickButtonViewModel EditRecipeButton { get => mEditRecipeButton; set { if (Equals(mEditRecipeButton, value)) { return; } mEditRecipeButton = value; OnPropertyChanged(nameof(EditRecipeButton)); } }
    public SelectionButtonViewModel SaveRecipeButton { get => mSaveRecipeButton; set { if (Equals(mSaveRecipeButton, value)) { return; } mSaveRecipeButton = value; OnPropertyChanged(nameof(SaveRecipeButton)); } }

    public BloomingInputViewModel BloomingInput { get => mBloomingInput; set { if (Equals(mBloomingInput, value)) { return; } mBloomingInput = value; OnPropertyChanged(nameof(BloomingInput)); } }
    public DelayInputViewModel BloomToTurbulenceDelay { get => mBloomToTurbulenceInput; set { if (Equals(mBloomToTurbulenceInput, value)) { return; } mBloomToTurbulenceInput = value; OnPropertyChanged(nameof(BloomToTurbulenceDelay)); } }
    public TurbulenceInputViewModel TurbulenceInput { get => mTurbulenceInput; set { if (Equals(mTurbulenceInput, value)) { return; } mTurbulenceInput = value; OnPropertyChanged(nameof(TurbulenceInput)); } }
    public DelayInputViewModel TurbulenceToDevelopementDelay { get => mTurbulenceToDevelopementInput; set { if (Equals(mTurbulenceToDevelopementInput, value)) { return; } mTurbulenceToDevelopementInput = value; OnPropertyChanged(nameof(TurbulenceToDevelopementDelay)); } }
    public DevelopementInputViewModel DevelopementInput { get => mDevelopementInput; set { if (Equals(mDevelopementInput, value)) { return; } mDevelopementInput = value; OnPropertyChanged(nameof(DevelopementInput)); } }
    public AdvancedRecipePulsesViewModel AdvancedRecipePulses { get => mAdvancedRecipePulses; set { if (Equals(mAdvancedRecipePulses, value)) { return; } mAdvancedRecipePulses = value; OnPropertyChanged(nameof(AdvancedRecipePulses)); } }

    public SaveAdvancedRecipeMenuViewModel SaveAdvancedRecipeMenu { get => mSaveAdvancedRecipeMenu; set { if (Equals(mSaveAdvancedRecipeMenu, value)) { return; } mSaveAdvancedRecipeMenu = value; OnPropertyChanged(nameof(SaveAdvancedRecipeMenu)); } }
    public AdvancedRecipeEditMenuViewModel RecipeEditMenu { get => mRecipeEditMenu; set { if (Equals(mRecipeEditMenu, value)) { return; } mRecipeEditMenu = value; OnPropertyChanged(nameof(RecipeEditMenu)); } }

    /// <summary>
    /// Mirrors of the target, blooming and turbulence volumes that the change handlers use to
    /// compute remainders; with these defaults development starts at 250 - 48 - 120 = 82.
    /// </summary>
    private double mTargetVolume = 250;
    private double mBloomingVolume = 48;
    private double mTurbulenceVolume = 120;

    /// <summary>
    /// Turns the bundled phase inputs into the pulse list shown in the plot.
    /// </summary>
    private AdvancedRecipePulseSevice advancedRecipePlotManager = new AdvancedRecipePulseSevice();
    /// <summary>
    /// Holds the five phase controls; it is filled in the constructor and passed both to pulse
    /// generation and to the recipe input on save.
    /// </summary>
    private AdvancedRecipePulseServiceInput advancedRecipePhaseInputs;
    private AdvancedRecipeFileManger mFileManager;
    private AdvancedRecipeCreator mRecipeCreator = new AdvancedRecipeCreator();
    private bool mIsMainMenuOpen = true;
    private BrewInputViewModel mBrewInput;
    private ClickButtonViewModel mEditRecipeButton;
    private SelectionButtonViewModel mSaveRecipeButton;
    private BloomingInputViewModel mBloomingInput;
    private DelayInputViewModel mBloomToTurbulenceInput;
    private TurbulenceInputViewModel mTurbulenceInput;
    private DelayInputViewModel mTurbulenceToDevelopementInput;
    private DevelopementInputViewModel mDevelopementInput;
    private AdvancedRecipePulsesViewModel mAdvancedRecipePulses;
    private SaveAdvancedRecipeMenuViewModel mSaveAdvancedRecipeMenu;
    private AdvancedRecipeEditMenuViewModel mRecipeEditMenu;

    /// <summary>
    /// The order matters: the phase inputs and AdvancedRecipePulses must exist and be bundled
    /// before the closing UpdateRecipePlot call, which reads all of them.
    /// </summary>
    public AdvancedMenuViewModel(AdvancedRecipeFileManger fileManager, AdvancedRecipeValueManagerBase advancedValueManager, PathServiceBase pathService)
    {
        mFileManager = fileManager;
        this.BrewInput = new BrewInputViewModel(mTargetVolume);
        this.BrewInput.VolumeChanged += TargetVolumeChanged;

        this.EditRecipeButton = new ClickButtonViewModel("edit\nrecipe");
        // RecipeEditMenu is assigned further down, which is fine because this lambda reads the
        // property only when the button is clicked.
        this.EditRecipeButton.Clicked += () =>
        {
            this.IsMainMenuOpen = false;
            this.RecipeEditMenu.Open();
        };
        this.SaveRecipeButton = new SelectionButtonViewModel("save\nrecipe",false);
        this.SaveRecipeButton.Clicked += ManageSaveMenu;

        this.BloomingInput = new BloomingInputViewModel(advancedValueManager, mBloomingVolume, mTargetVolume,6);
        this.BloomingInput.VolumeChanged += BloomingVolumeChanged;
        this.BloomingInput.InputChanged += UpdateRecipePlot;
        this.BloomToTurbulenceDelay = new DelayInputViewModel(advancedValueManager,20);
        this.BloomToTurbulenceDelay.InputChanged += UpdateRecipePlot;

        // Turbulence gets a maximum of target minus blooming, here 250 - 48 = 202.
        this.TurbulenceInput = new TurbulenceInputViewModel(advancedValueManager, mTurbulenceVolume, mTargetVolume - mBloomingVolume, mTargetVolume,8,8);
        this.TurbulenceInput.VolumeChanged+= TurbulenceVolumeChanged;
        this.TurbulenceInput.InputChanged += UpdateRecipePlot;
        this.TurbulenceToDevelopementDelay = new DelayInputViewModel(advancedValueManager,10);
        this.TurbulenceToDevelopementDelay.InputChanged += UpdateRecipePlot;

        this.DevelopementInput = new DevelopementInputViewModel(advancedValueManager, mTargetVolume - mBloomingVolume - mTurbulenceVolume, mTargetVolume,5);
        this.DevelopementInput.InputChanged += UpdateRecipePlot;

        this.AdvancedRecipePulses = new AdvancedRecipePulsesViewModel(advancedValueManager);

        advancedRecipePhaseInputs.bloomInput = this.BloomingInput;
        advancedRecipePhaseInputs.bloomToTurbulenceDelayInput = this.BloomToTurbulenceDelay;
        advancedRecipePhaseInputs.turbulcenceInput = this.TurbulenceInput;
        advancedRecipePhaseInputs.turbulenceToDevelopementDelay = this.TurbulenceToDevelopementDelay;
        advancedRecipePhaseInputs.developementInput = this.DevelopementInput;

        this.SaveAdvancedRecipeMenu = new SaveAdvancedRecipeMenuViewModel(this);
        // Keeps the toggle button's selected state in step with the menu when it closes by any
        // route.
        this.SaveAdvancedRecipeMenu.Closed += () =>
        {
            this.SaveRecipeButton.IsSelected = false;
        };

        this.RecipeEditMenu = new AdvancedRecipeEditMenuViewModel(fileManager, pathService);
        this.RecipeEditMenu.Selected += LoadRecipe;

        UpdateRecipePlot();
    }

    /// <summary>
    /// Close and Collapse only hide the screen; submenu state is reset on the next Open.
    /// </summary>
    public override void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Reopening always returns to the main menu with both submenus closed.
    /// </summary>
    public override void Open()
    {
        this.IsOpen = true;
        this.IsMainMenuOpen = true;
        this.SaveAdvancedRecipeMenu.Close();
        this.RecipeEditMenu.Close();
    }

    public override void Collapse()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Only a NameAlreadyUsedException is handled here; a validation failure or an unknown beverage
    /// type propagates to the caller, and the save menu stays open.
    /// </summary>
    public async Task SaveRecipeAsync(string category)
    {
        try
        {
            ValidateInputs();
            TrySaveRecipe(category);
            this.SaveAdvancedRecipeMenu.Close();
        }
        catch (NameAlreadyUsedException ex)
        {
            // DisplayAlert returns true for the "ok" button; on "cancel" nothing is stored and the
            // save menu remains open.
            if (await Application.Current.MainPage.DisplayAlert("Recipe already exists", $"Recipe already exists. Do you want to overwrite?", "ok", "cancel"))
            {
                OverwriteRecipe(category);
                this.SaveAdvancedRecipeMenu.Close();
            }
        }
    }

    private void TrySaveRecipe(string category)
    {
        var input = AdvancedRecipeInputService.GetInput(this.BrewInput.RecipeNameInput, GetRecipeType(), category
            , mTargetVolume, BrewInput.BeverageTypeSelector.SelectedBeverageType, advancedRecipePhaseInputs);
        Touch03Recipe recipe = mRecipeCreator.CreateRecipe(input);
        mFileManager.StoreRecipe(category, recipe);
    }
    /// <summary>
    /// Rebuilds the recipe from the current inputs, then removes the stored one with the same name
    /// in that category before storing, so the store step no longer meets the name clash.
    /// </summary>
    private void OverwriteRecipe(string category)
    {
        var input = AdvancedRecipeInputService.GetInput(this.BrewInput.RecipeNameInput, GetRecipeType(), category
            , mTargetVolume, BrewInput.BeverageTypeSelector.SelectedBeverageType, advancedRecipePhaseInputs);
        Touch03Recipe recipe = mRecipeCreator.CreateRecipe(input);
        mFileManager.RemoveRecipe(category, recipe.Name);
        mFileManager.StoreRecipe(category, recipe);
    }

    private void LoadRecipe(ToneRecipeInfo recipeInfo)
    {

        // The loaded recipe is cast to Touch03Recipe, so a stored recipe of another type throws an
        // InvalidCastException here.
        var input = Tone.Recipe.Services.Touch03.AdvancedRecipeLoadService.LoadRecipeInput((Touch03Recipe)mFileManager.LoadRecipe(recipeInfo));
        UpdateInputs(input);
        UpdateRecipePlot();
        this.RecipeEditMenu.Close();
        this.IsMainMenuOpen = true;
    }
    private void UpdateInputs(AdvancedRecipeInputModel input)
    {
        // The mirror fields are set before the controls so that later change handlers compute
        // remainders from the loaded volumes.
        this.mTargetVolume = input.TargetVolume;
        this.BrewInput.TargetWater.Volume = mTargetVolume;
        this.BrewInput.BeverageTypeSelector = new BeverageTypeSelectorViewModel(input.BeverageType);
        this.BrewInput.RecipeNameInput = input.Name;
        this.mBloomingVolume = input.BloomInput.Volume;
        AdvancedRecipeLoadService.UpdateBloomInput(BloomingInput, input);
        // The delay before turbulence is stored on the turbulence phase, and the delay before
        // development on the development phase.
        BloomToTurbulenceDelay.Delay.Value = input.TurbulenceInput.PhaseDelay.ToString();

        this.mTurbulenceVolume = input.TurbulenceInput.Volume;
        AdvancedRecipeLoadService.UpdateTurbulenceInput(TurbulenceInput, input);
        TurbulenceToDevelopementDelay.Delay.Value = input.DevelopementInput.PhaseDelay.ToString();

        AdvancedRecipeLoadService.UpdateDevelopementInput(DevelopementInput, input);
    }
    /// <summary>
    /// Recomputes the split. For example, target 300 with blooming 48 and turbulence 120 gives
    /// turbulence a maximum of 252 and development 132. With turbulence disabled, development gets
    /// 252.
    /// </summary>
    private void TargetVolumeChanged(double volume)
    {
        mTargetVolume = volume;
        this.BloomingInput.UpdateTargetVolume(this.mTargetVolume);
        this.TurbulenceInput.UpdateMaxVolume(this.mTargetVolume - this.mBloomingVolume);
        this.TurbulenceInput.UpdateTargetVolume(mTargetVolume);

        // If blooming is invalid, or turbulence is enabled but invalid, development keeps its
        // previous volume.
        if (this.BloomingInput.IsValid && this.TurbulenceInput.IsEnabled && this.TurbulenceInput.IsValid)
        {
            this.DevelopementInput.UpdateVolume(mTargetVolume, this.mTargetVolume - this.mBloomingVolume - this.mTurbulenceVolume);
        }
        else if (this.BloomingInput.IsValid && this.TurbulenceInput.IsEnabled == false)
        {
            this.DevelopementInput.UpdateVolume(mTargetVolume, this.mTargetVolume - this.mBloomingVolume);
        }
    }
    /// <summary>
    /// Same split as for a target change, but only the turbulence maximum and the development
    /// remainder move; the target stays as it is.
    /// </summary>
    private void BloomingVolumeChanged(double volume)
    {
        mBloomingVolume = volume;
        this.TurbulenceInput.UpdateMaxVolume(this.mTargetVolume - this.mBloomingVolume);
        if (this.BloomingInput.IsValid && this.TurbulenceInput.IsEnabled && this.TurbulenceInput.IsValid)
        {
            this.DevelopementInput.UpdateVolume(mTargetVolume, this.mTargetVolume - this.mBloomingVolume - this.mTurbulenceVolume);
        }
        else if (this.BloomingInput.IsValid && this.TurbulenceInput.IsEnabled == false)
        {
            this.DevelopementInput.UpdateVolume(mTargetVolume, this.mTargetVolume - this.mBloomingVolume);
        }
    }

    /// <summary>
    /// Unlike the other two handlers, this one updates development without checking validity.
    /// </summary>
    private void TurbulenceVolumeChanged(double volume)
    {
        this.mTurbulenceVolume = volume;
        this.DevelopementInput.UpdateVolume(mTargetVolume, this.mTargetVolume - this.mBloomingVolume - this.mTurbulenceVolume);
    }
    /// <summary>
    /// The volume handlers do not replot; the plot refreshes through the InputChanged
    /// subscriptions. Pulses are regenerated only when all three phases are valid, whether or not a
    /// phase is enabled.
    /// </summary>
    private void UpdateRecipePlot()
    {
        if (this.BloomingInput.IsValid && this.TurbulenceInput.IsValid && this.DevelopementInput.IsValid)
        {
            List<AdvancedPulseModel> pulseList = this.advancedRecipePlotManager.GeneratePulseList(this.advancedRecipePhaseInputs);
            this.AdvancedRecipePulses.Update(pulseList);
        }
        // Runs even when the plot was skipped, since it makes its own validity check.
        UpdateTotalTime();
    }
    private void UpdateTotalTime()
    {
        if (this.BloomingInput.IsValid && this.BloomToTurbulenceDelay.IsValid && this.TurbulenceInput.IsValid
            && this.TurbulenceToDevelopementDelay.IsValid && this.DevelopementInput.IsValid)
        {
            // Sums the phase times and the two parsed delay strings, rounded to one decimal: 30 +
            // 20 + 45.36 + 10 + 60 = 165.36 gives 165.4. If any of the five inputs is invalid, the
            // previous total stays.
            BrewInput.TotalTime = Math.Round(this.BloomingInput.Time + double.Parse(this.BloomToTurbulenceDelay.Delay.Value) + this.TurbulenceInput.Time +
                    double.Parse(TurbulenceToDevelopementDelay.Delay.Value) + this.DevelopementInput.Time, 1);
        }
    }

    /// <summary>
    /// Toggles the save menu; its Closed event then clears the button's selection.
    /// </summary>
    private void ManageSaveMenu(SelectionButtonViewModel button)
    {
        if (this.SaveAdvancedRecipeMenu.IsOpen)
        {
            this.SaveAdvancedRecipeMenu.Close();
        }
        else
        {
            this.SaveAdvancedRecipeMenu.Open();
        }
    }
    /// <summary>
    /// Maps coffee to coffeeAdvanced and tea to teaAdvanced; any other beverage type throws.
    /// </summary>
    private RecipeTypes GetRecipeType()
    {
        if (BrewInput.BeverageTypeSelector.SelectedBeverageType == BeverageTypes.coffee)
        {
            return RecipeTypes.coffeeAdvanced; ;
        }
        else if(BrewInput.BeverageTypeSelector.SelectedBeverageType == BeverageTypes.tea)
        {
            return RecipeTypes.teaAdvanced;
        }
        else
        {
            throw new Exception("invalid beverage type");
        }
    }
    /// <summary>
    /// Blooming is always required. Turbulence and the delay before it are checked only when
    /// turbulence is enabled, and development and its delay only when development is enabled.
    /// </summary>
    private void ValidateInputs()
    {
        if (!this.BloomingInput.IsValid)
        {
            throw new Exception("Blooming input is invalid");
        }
        if (this.TurbulenceInput.IsEnabled)
        {
            if (!this.TurbulenceInput.IsValid || !this.BloomToTurbulenceDelay.IsValid)
            {
                throw new Exception("Turbulence input is invalid");
            }
        }
        if (this.DevelopementInput.IsEnabled)
        {
            if (!DevelopementInput.IsValid || !TurbulenceToDevelopementDelay.IsValid)
            {
                throw new Exception("Developement input is invalid");
            }
        }
    }

}
