/*
 * Drives the freestyle recipe screen: an editable row of pulses, each a FreestylePulseViewModel
 * over its own pulse model, plus brew inputs, an edit menu that loads stored recipes and a save
 * menu that writes them. mSelectedPulse is the shared state. PulseInput edits that pulse, and its
 * change handlers write into it, then rescale pulse widths and refresh the totals shown in
 * FreestyleBrewInput. Saving checks every pulse, builds an input model, turns it into a
 * Touch04Recipe and stores it through the file manager. Loading reverses that path and rebuilds
 * the pulse list.
 */
using System.Collections.ObjectModel;
using Tone.Recipe.Models;
using Tone.Recipe.Services.Touch04;
using Tone.UI.MAUI.Models.Freestyle.Touch04;
using Tone.UI.MAUI.Services.Freestyle;
using Tone.UI.MAUI.Services.Freestyle.Touch04;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Interfaces;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Menus;
using Tone.Recipe.Creation.Freestyle.Touch04;
using Tone.Recipe.Database.Freestyle;
using System.Threading.Tasks;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Values;
using Tone.UI.MAUI.ViewModels.Bases.Freestyle.Controls;

namespace Tone.UI.MAUI.Touch04;

public class FreestyleMenuViewModel : MenuViewModel, IRecipeSaveMenuObserver
{
    /// <summary>
    /// AddPulse enforces this limit, so the list holds at most 20 pulses.
    /// </summary>
    private readonly int maxAmountOfPulses = 20;
    /// <summary>
    /// Unscaled gap between neighbouring pulses. ScalePulses multiplies it by the same factor as
    /// the pulse widths and publishes the result as PulseGap.
    /// </summary>
    private readonly double pulseGap = 10;
    /// <summary>
    /// Width budget for all pulses plus gaps together. Rows wider than this are shrunk
    /// proportionally by ScalePulses.
    /// </summary>
    private readonly double maxPulsesWidth = 1500;
    bool isMainMenuOpen = true;

    /// <summary>
    /// Starting pulse, with arguments in the order LoadPulses uses: brewing, volume, temperature,
    /// flow, delay. Its delay is 0, matching the first pulse, whose delay input SelectPulse
    /// disables.
    /// </summary>
    private Touch04FreeestylePulseModel mInitialPulse = new(true, 200, 95, 16, 0);
    /// <summary>
    /// Template for pulses added by AddPulse. CreatePulse builds a new model instance from it each
    /// time, so added pulses never share this object.
    /// </summary>
    private Touch04FreeestylePulseModel mNewDefaultPulse = new(true, 200, 95, 16, 10);

    /// <summary>
    /// The pulse that PulseInput currently edits. Every PulseInput change handler writes into it.
    /// After construction it is set only through SelectPulse.
    /// </summary>
    private FreestylePulseViewModel mSelectedPulse;

    public bool IsMainMenuOpen
    {
        get => isMainMenuOpen;
        set
        {
            if (isMainMenuOpen == value) return;
            isMainMenuOpen = value;
            OnPropertyChanged(nameof(IsMainMenuOpen));
        }
    }

    private FreestyleRecipeCreator mRecipeCreator;
    private FreestyleRecipeFileManger mFileManager;
    private AdvancedRecipeValueManagerBase mValueManager;

    private FreestyleBrewInputViewModel? freestyleBrewInput;

    public FreestyleBrewInputViewModel? FreestyleBrewInput
    {
        get => freestyleBrewInput;
        set
        {
            if (Equals(freestyleBrewInput, value)) return;
            freestyleBrewInput = value;
            OnPropertyChanged(nameof(FreestyleBrewInput));
        }
    }

    private ClickButtonViewModel? editRecipeButton;

    public ClickButtonViewModel? EditRecipeButton
    {
        get => editRecipeButton;
        set
        {
            if (Equals(editRecipeButton, value)) return;
            editRecipeButton = value;
            OnPropertyChanged(nameof(EditRecipeButton));
        }
    }

    private SelectionButtonViewModel? saveRecipeButton;

    public SelectionButtonViewModel? SaveRecipeButton
    {
        get => saveRecipeButton;
        set
        {
            if (Equals(saveRecipeButton, value)) return;
            saveRecipeButton = value;
            OnPropertyChanged(nameof(SaveRecipeButton));
        }
    }

    private PulseInputViewModel pulseInput = default!;

    public PulseInputViewModel PulseInput
    {
        get => pulseInput;
        set
        {
            if (Equals(pulseInput, value)) return;
            pulseInput = value;
            OnPropertyChanged(nameof(PulseInput));
        }
    }

    /// <summary>
    /// Scaled gap exposed for binding, separate from the fixed pulseGap field it is derived from.
    /// </summary>
    private double pulseGap1;

    public double PulseGap
    {
        get => pulseGap1;
        set
        {
            if (pulseGap1 == value) return;
            pulseGap1 = value;
            OnPropertyChanged(nameof(PulseGap));
        }
    }

    private ObservableCollection<FreestylePulseViewModel> freestylePulses;

    public ObservableCollection<FreestylePulseViewModel> FreestylePulses
    {
        get => freestylePulses;
        set
        {
            if (Equals(freestylePulses, value)) return;
            freestylePulses = value;
            OnPropertyChanged(nameof(FreestylePulses));
        }
    }

    private RecipeSaveMenuViewModel recipeSaveMenu;

    public RecipeSaveMenuViewModel RecipeSaveMenu
    {
        get => recipeSaveMenu;
        set
        {
            if (Equals(recipeSaveMenu, value)) return;
            recipeSaveMenu = value;
            OnPropertyChanged(nameof(RecipeSaveMenu));
        }
    }

    private FreestyleRecipeEditMenuViewModel recipeEditMenu;

    public FreestyleRecipeEditMenuViewModel RecipeEditMenu
    {
        get => recipeEditMenu;
        set
        {
            if (Equals(recipeEditMenu, value)) return;
            recipeEditMenu = value;
            OnPropertyChanged(nameof(RecipeEditMenu));
        }
    }

    public FreestyleMenuViewModel(
        FreestyleRecipeFileManger fileManager,
        FreestyleRecipeCreator recipeCreator,
        AdvancedRecipeValueManagerBase valueManager,
        Tone.Recipe.Database.PathServiceBase pathService)
    {
        mFileManager = fileManager;

        mRecipeCreator = recipeCreator;

        mValueManager = valueManager;

        FreestyleBrewInput = new(mValueManager, 200);

        //Edit Recipe Button
        EditRecipeButton = new("edit\nrecipe");
        // Opening the edit menu hides the main menu. LoadRecipe shows the main menu again after a
        // recipe is chosen.
        EditRecipeButton.Clicked += () =>
        {
            IsMainMenuOpen = false;
            RecipeEditMenu.Open();
        };

        //Save Recipe Button
        SaveRecipeButton = new("save\nrecipe", false);
        // Toggles the save menu. The Closed handler below clears the button's selection whenever
        // the menu closes, including after a successful save.
        SaveRecipeButton.Clicked += ManageSaveMenu;

        //Save Recipe Menu
        RecipeSaveMenu = new(this, pathService.FreestyleRecipeLocation, RecipeTypes.coffeeFreestyle, RecipeTypes.teaFreestyle);
        RecipeSaveMenu.Closed += () => SaveRecipeButton.IsSelected = false;

        //Edit Recipe Menu
        RecipeEditMenu = new(fileManager, pathService);
        RecipeEditMenu.Selected += LoadRecipe;

        //Pulse Inputs
        FreestylePulses = new ObservableCollection<FreestylePulseViewModel>();
        FreestylePulses.Add(new FreestylePulseViewModel(mValueManager, mInitialPulse, true));
        mSelectedPulse = FreestylePulses[0];
        foreach (FreestylePulseViewModel pulse in FreestylePulses)
        {
            pulse.Select += SelectPulse;
        }
        // Created after the pulse list, because GetTotalVolume sums it. MaxLength limits flow
        // input to 4 characters and delay to 3.
        PulseInput = new PulseInputViewModel(mValueManager, mInitialPulse, GetTotalVolume())
        { Flow = { MaxLength = 4 }, Delay = { MaxLength = 3 } };
        PulseInput.BrewingChanged += (bool isBrewing) =>
        {
            mSelectedPulse.UpdateIsBrewing(isBrewing);
            UpdateRecipeInfoOutput();
        };
        // A volume change affects the pulse width, the totals and the total volume shown in the
        // pulse input, so all three are refreshed.
        PulseInput.VolumeChanged += (double volume) =>
        {
            mSelectedPulse.UpdateVolume(volume);
            PulseInput.UpdateTotalVolume(GetTotalVolume());
            ScalePulses();
            UpdateRecipeInfoOutput();
        };
        // Temperature only updates the pulse. Unlike the other handlers, it triggers no rescale
        // and no summary refresh.
        PulseInput.TemperatureChanged += (double temperature) => mSelectedPulse.UpdateTemperature(temperature);
        PulseInput.FlowChanged += (double flow) =>
        {
            mSelectedPulse.UpdateFlow(flow);
            ScalePulses();
            UpdateRecipeInfoOutput();
        };
        PulseInput.DelayChanged += (double delay) =>
        {
            mSelectedPulse.UpdateDelayTime(delay);
            ScalePulses();
            UpdateRecipeInfoOutput();
        };
        // Places the input panel at the first pulse with delay disabled, matching what SelectPulse
        // does for index 0.
        PulseInput.Position = FreestylePulsePositionService.GetPosition(FreestylePulses.ToArray(), 0);
        PulseInput.Remove += RemovePulse;
        PulseInput.Add += AddPulse;
        PulseInput.Delay.IsEnabled = false;

        // Fills the time and volume summaries for the single initial pulse.
        UpdateRecipeInfoOutput();
    }

    public override void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Opening always returns to the main menu with both submenus closed, whatever state the screen
    /// was left in.
    /// </summary>
    public override void Open()
    {
        IsOpen = true;
        IsMainMenuOpen = true;
        RecipeSaveMenu.Close();
        RecipeEditMenu.Close();
    }

    public override void Collapse()
    {
        IsOpen = false;
    }

    /// <summary>
    /// A plain Exception from ValidateInputs is not caught here and propagates to the caller. Only
    /// a name clash leads to the overwrite prompt. If the user cancels, the save menu stays open.
    /// </summary>
    public async Task SaveRecipeAsync(string category)
    {
        try
        {
            ValidateInputs();
            TrySaveRecipe(category);
            RecipeSaveMenu.Close();
        }
        catch (NameAlreadyUsedException)
        {
            if (await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel"))
            {
                OverwriteRecipe(category);
                RecipeSaveMenu.Close();
            }
        }
    }

    private void TrySaveRecipe(string category)
    {
        // Total volume is passed as brew plus dilution volume, which is the sum of every pulse's
        // volume.
        FreestyleRecipeInputModel input = FreestyleRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name, RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType, category, FreestyleBrewInput.GetGroundCoffee(), GetBrewVolume() + GetDilutionVolume(), FreestyleBrewInput.GetAdditionalDripTime(), FreestylePulses.ToArray());
        Touch04Recipe recipe = mRecipeCreator.CreateRecipe(input);
        mFileManager.StoreRecipe(category, recipe);
    }

    private void OverwriteRecipe(string category)
    {
        FreestyleRecipeInputModel input = FreestyleRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name, RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType, category, FreestyleBrewInput.GetGroundCoffee(), GetBrewVolume() + GetDilutionVolume(), FreestyleBrewInput.GetAdditionalDripTime(), FreestylePulses.ToArray());
        Touch04Recipe recipe = mRecipeCreator.CreateRecipe(input);
        // Removes the stored recipe with this name in the category before storing the new one
        // under it.
        mFileManager.RemoveRecipe(category, recipe.Name);
        mFileManager.StoreRecipe(category, recipe);
    }

    /// <summary>
    /// Makes pulse the edited one. It clears IsSelected on all pulses so exactly one is marked and
    /// moves the input panel to its index. It enables delay on every pulse except the first, then
    /// reloads the input fields with the pulse's values and the current total volume. Code that
    /// changes the list calls this afterwards so the input matches.
    /// </summary>
    private void SelectPulse(FreestylePulseViewModel pulse)
    {
        mSelectedPulse = pulse;
        foreach (FreestylePulseViewModel others in FreestylePulses)
        {
            others.IsSelected = false;
        }
        mSelectedPulse.IsSelected = true;
        PulseInput.Position = FreestylePulsePositionService.GetPosition(FreestylePulses.ToArray(), FreestylePulses.IndexOf(mSelectedPulse));
        if (FreestylePulses.IndexOf(pulse) == 0)
        {
            PulseInput.Delay.IsEnabled = false;
        }
        else
        {
            PulseInput.Delay.IsEnabled = true;
        }
        PulseInput.UpdateInput(pulse.Pulse, GetTotalVolume());
    }

    //Pulse management
    private void RemovePulse()
    {
        // Removal always targets the selected pulse. Index 0 is refused, so index - 1 below is at
        // least 0. After removal the previous pulse becomes selected: removing index 2 of 3
        // selects index 1.
        FreestylePulseViewModel pulse = mSelectedPulse;
        //Make sure that the first pulse isn´t removed
        if (FreestylePulses.IndexOf(pulse) != 0)
        {
            int index = FreestylePulses.IndexOf(pulse);
            FreestylePulses.Remove(pulse);
            ScalePulses();
            UpdateRecipeInfoOutput();
            if (pulse.IsSelected)
            {
                SelectPulse(FreestylePulses[index - 1]);
            }
        }
    }

    private void AddPulse()
    {
        //Limit maximum amount of pulses
        if (FreestylePulses.Count < maxAmountOfPulses)
        {
            FreestylePulseViewModel pulse = mSelectedPulse;
            int index = FreestylePulses.IndexOf(pulse) + 1;
            FreestylePulses.Insert(index, CreatePulse(mNewDefaultPulse));
            ScalePulses();
            SelectPulse(FreestylePulses[index]);
            UpdateRecipeInfoOutput();
        }
    }

    private FreestylePulseViewModel CreatePulse(Touch04FreeestylePulseModel model)
    {
        Touch04FreeestylePulseModel pulseModel = new(model);
        FreestylePulseViewModel pulseViewModel = new(mValueManager, pulseModel, false);
        pulseViewModel.Select += SelectPulse;
        return pulseViewModel;
    }

    /// <summary>
    /// Sums each pulse's TotalWidth plus the gaps between neighbours. If that exceeds
    /// maxPulsesWidth, every pulse and the gap shrink by one factor. Three pulses of 600 give 1800
    /// + 2 × 10 = 1820, so scale = 1500 / 1820 ≈ 0.824 and PulseGap ≈ 8.24. A row of 1400 keeps
    /// scale 1.
    /// </summary>
    private void ScalePulses()
    {
        double width = 0;
        foreach (var pulse in FreestylePulses)
        {
            width += pulse.TotalWidth;
        }
        // There are Count - 1 gaps, so a single pulse adds none.
        width += (FreestylePulses.Count - 1) * pulseGap;
        double scale;
        if (width > maxPulsesWidth)
        {
            scale = maxPulsesWidth / width;
        }
        else
        {
            scale = 1d;
        }
        foreach (var pulse in FreestylePulses)
        {
            pulse.ScaleWidth(scale);
        }
        PulseGap = pulseGap * scale;
    }

    private void UpdateRecipeInfoOutput()
    {
        FreestyleBrewInput.UpdateTotalTime(GetTotalTime());
        FreestyleBrewInput.UpdateBrewVolume(GetBrewVolume());
        FreestyleBrewInput.UpdateDilutionVolume(GetDilutionVolume());
    }

    /// <summary>
    /// Recipe duration: each pulse contributes its pulse time plus its delay.
    /// </summary>
    private double GetTotalTime()
    {
        double total = 0;
        foreach (var pulse in FreestylePulses)
        {
            total += pulse.Pulse.PulseTime;
            total += pulse.Pulse.DelayTime;
        }
        return total;
    }

    private double GetTotalVolume()
    {
        double total = 0;
        foreach (var pulse in FreestylePulses)
        {
            total += pulse.Pulse.Volume;
        }
        return total;
    }

    /// <summary>
    /// Brewing pulses count toward brew volume and the rest toward dilution. The two sums together
    /// equal GetTotalVolume.
    /// </summary>
    private double GetBrewVolume()
    {
        double total = 0;
        foreach (var pulse in FreestylePulses)
        {
            if (pulse.Pulse.IsBrewing)
            {
                total += pulse.Pulse.Volume;
            }
        }
        return total;
    }

    private double GetDilutionVolume()
    {
        double total = 0;
        foreach (var pulse in FreestylePulses)
        {
            if (!pulse.Pulse.IsBrewing)
            {
                total += pulse.Pulse.Volume;
            }
        }
        return total;
    }

    /// <summary>
    /// Reads the stored recipe and converts it back into the input model used for saving. It then
    /// restores the brew fields and the pulses before returning to the main menu.
    /// </summary>
    private void LoadRecipe(ToneRecipeInfo recipeInfo)
    {
        FreestyleRecipeInputModel input = FreestyleRecipeLoadService.LoadRecipeInput((Touch04Recipe)mFileManager.LoadRecipe(recipeInfo));
        LoadBrewInput(input);
        LoadPulses(input);
        RecipeEditMenu.Close();
        IsMainMenuOpen = true;
    }

    private void LoadBrewInput(FreestyleRecipeInputModel input)
    {
        FreestyleBrewInput.GroundCoffee.Value = input.GroundCoffee.ToString();
        FreestyleBrewInput.DripTime.Value = input.AdditionalDripTime.ToString();
        RecipeSaveMenu.RecipeInfoInput.Name = input.Name;
        RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType = input.RecipeType;
        // Any type other than coffeeFreestyle selects the right-hand type button.
        if (input.RecipeType == RecipeTypes.coffeeFreestyle)
        {
            RecipeSaveMenu.RecipeInfoInput.LeftRecipeTypeButton.IsSelected = true;
            RecipeSaveMenu.RecipeInfoInput.RightRecipeTypeButton.IsSelected = false;
        }
        else
        {
            RecipeSaveMenu.RecipeInfoInput.LeftRecipeTypeButton.IsSelected = false;
            RecipeSaveMenu.RecipeInfoInput.RightRecipeTypeButton.IsSelected = true;
        }
    }

    private void LoadPulses(FreestyleRecipeInputModel input)
    {
        // After Clear, mSelectedPulse still refers to a removed pulse until SelectPulse below
        // runs. The loaded recipe must contain at least one pulse, or FreestylePulses[0] throws.
        FreestylePulses.Clear();
        foreach (FreestylePulseInputModel pulse in input.FreestylePulseInputs)
        {
            // Pulses are built through CreatePulse so each one gets its Select handler.
            FreestylePulses.Add(CreatePulse(new Touch04FreeestylePulseModel(pulse.IsBrewing, pulse.Volume, pulse.Temperature, pulse.Flow, pulse.Delay)));
        }
        ScalePulses();

        //Load input of first pulse
        SelectPulse(FreestylePulses[0]);
        UpdateRecipeInfoOutput();
    }

    private void ManageSaveMenu(SelectionButtonViewModel button)
    {
        if (RecipeSaveMenu.IsOpen)
        {
            RecipeSaveMenu.Close();
            return;
        }
        RecipeSaveMenu.Open();
        return;
    }

    /// <summary>
    /// Validity is read from PulseInput, which reflects only the selected pulse, so each pulse is
    /// selected in turn and checked. The previously selected pulse is restored whether the check
    /// passes or fails, so the editor shows the same pulse afterwards.
    /// </summary>
    private void ValidateInputs()
    {
        if (FreestyleBrewInput.DripTime.IsInputInvalid) throw new Exception("Input is invalid");
        FreestylePulseViewModel buffer = mSelectedPulse;

        foreach (var pulse in FreestylePulses)
        {
            SelectPulse(pulse);
            if (!PulseInput.IsValid)
            {
                SelectPulse(buffer);
                throw new Exception("Input is invalid");
            }
        }
        SelectPulse(buffer);
    }
}
