/*
 * Runs an advanced brew recipe menu. It builds the view models for the brew settings and for five
 * phases: blooming, a delay, turbulence, a second delay and development. Their change events are
 * wired so that later phases get the volume left over by earlier ones, and so that a pulse plot
 * and the total time are recomputed. Three volume fields are shared by the event handlers, and
 * every derived volume is computed from them. To save, inputs are checked, an input model is
 * built, a recipe is created from it and stored, and on a name clash the user can choose to
 * overwrite. Picking a recipe in the edit menu loads it back into every input.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Tone.Recipe.Creation.Advanced.Touch04;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Values;
using Tone.UI.MAUI.Models.Advanced;
using Tone.UI.MAUI.Services.Advanced;
using Tone.UI.MAUI.Services.Advanced.Touch04;
using Tone.UI.MAUI.Services.Converter;
using Tone.UI.MAUI.ViewModels.Bases.Advanced;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Interfaces;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Menus;

namespace Tone.UI.MAUI.Touch04
{
    /// <summary>
    /// Main menu for advanced recipes; it also acts as the save menu's observer, and the save menu
    /// calls back into SaveRecipeAsync.
    /// </summary>
    public class AdvancedMenuViewModel : MenuViewModel, IRecipeSaveMenuObserver
    {
        #region Private Fields
        /// <summary>
        /// Current target brew volume. Blooming and turbulence limits and the development remainder
        /// are all derived from it.
        /// </summary>
        private double mBrewVolume = 2000;
        /// <summary>
        /// Current blooming volume. It is subtracted from the brew volume to give the turbulence
        /// maximum.
        /// </summary>
        private double mBloomingVolume = 375;
        /// <summary>
        /// Current turbulence volume. With the default values, development starts at 2000 - 375 -
        /// 1000 = 625.
        /// </summary>
        private double mTurbulenceVolume = 1000;

        /// <summary>
        /// Turns the phase inputs plus dilution or bypass settings into the pulse list shown in the
        /// plot.
        /// </summary>
        private Services.Advanced.Touch04.Touch04AdvancedRecipePulseSevice advancedRecipePlotManager = new Services.Advanced.Touch04.Touch04AdvancedRecipePulseSevice();
        /// <summary>
        /// Gathers the five phase input view models. It is passed both to the pulse service and to
        /// AdvancedRecipeInputService when a recipe is built.
        /// </summary>
        private AdvancedRecipePulseServiceInput advancedRecipePhaseInputs;
        private AdvancedRecipeCreator mRecipeCreator;
        private AdvancedRecipeFileManger mFileManager;
        /// <summary>
        /// Starts true, so the main menu rather than the edit menu is shown first.
        /// </summary>
        private bool isMainMenuOpen = true;
        private AdvancedBrewInputViewModel brewInput;
        private ClickButtonViewModel editRecipeButton;
        private SelectionButtonViewModel saveRecipeButton;
        private ViewModels.Bases.Advanced.Controls.BloomingInputViewModel bloomingInput;
        private DelayInputViewModel bloomToTurbulenceDelay;
        private TurbulenceInputViewModel turbulenceInput;
        private DelayInputViewModel turbulenceToDevelopementDelay;
        private DevelopementInputViewModel developementInput;
        private AdvancedRecipePulsesViewModel advancedRecipePulses;
        private RecipeSaveMenuViewModel recipeSaveMenu;
        private AdvancedRecipeEditMenuViewModel recipeEditMenu;
        #endregion


        #region Public Properties
        /// <inheritdoc/>
        public bool IsMainMenuOpen
        {
            // Each property below stores its value and raises a change notification only when the
            // value differs. Reference types are compared with object.Equals, so assigning the
            // same instance again notifies nothing.
            get => isMainMenuOpen;
            set
            {
                if (isMainMenuOpen == value) { return; }
                isMainMenuOpen = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Brew-level settings: ground coffee, brew volume, drip time, dilution or bypass, and the
        /// total time display.
        /// </summary>
        public AdvancedBrewInputViewModel BrewInput
        {
            get => brewInput;
            set
            {
                if (object.Equals(brewInput, value)) { return; }
                brewInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel EditRecipeButton
        {
            get => editRecipeButton;
            set
            {
                if (object.Equals(editRecipeButton, value)) { return; }
                editRecipeButton = value;
                OnPropertyChanged();
            }
        }

        public SelectionButtonViewModel SaveRecipeButton
        {
            get => saveRecipeButton;
            set
            {
                if (object.Equals(saveRecipeButton, value)) { return; }
                saveRecipeButton = value;
                OnPropertyChanged();
            }
        }

        public BloomingInputViewModel BloomingInput
        {
            get => bloomingInput;
            set
            {
                if (object.Equals(bloomingInput, value)) { return; }
                bloomingInput = value;
                OnPropertyChanged();
            }
        }

        public DelayInputViewModel BloomToTurbulenceDelay
        {
            get => bloomToTurbulenceDelay;
            set
            {
                if (object.Equals(bloomToTurbulenceDelay, value)) { return; }
                bloomToTurbulenceDelay = value;
                OnPropertyChanged();
            }
        }

        public TurbulenceInputViewModel TurbulenceInput
        {
            get => turbulenceInput;
            set
            {
                if (object.Equals(turbulenceInput, value)) { return; }
                turbulenceInput = value;
                OnPropertyChanged();
            }
        }

        public DelayInputViewModel TurbulenceToDevelopementDelay
        {
            get => turbulenceToDevelopementDelay;
            set
            {
                if (object.Equals(turbulenceToDevelopementDelay, value)) { return; }
                turbulenceToDevelopementDelay = value;
                OnPropertyChanged();
            }
        }

        public DevelopementInputViewModel DevelopementInput
        {
            get => developementInput;
            set
            {
                if (object.Equals(developementInput, value)) { return; }
                developementInput = value;
                OnPropertyChanged();
            }
        }

        public AdvancedRecipePulsesViewModel AdvancedRecipePulses
        {
            get => advancedRecipePulses;
            set
            {
                if (object.Equals(advancedRecipePulses, value)) { return; }
                advancedRecipePulses = value;
                OnPropertyChanged();
            }
        }

        public RecipeSaveMenuViewModel RecipeSaveMenu
        {
            get => recipeSaveMenu;
            set
            {
                if (object.Equals(recipeSaveMenu, value)) { return; }
                recipeSaveMenu = value;
                OnPropertyChanged();
            }
        }

        public AdvancedRecipeEditMenuViewModel RecipeEditMenu
        {
            get => recipeEditMenu;
            set
            {
                if (object.Equals(recipeEditMenu, value)) { return; }
                recipeEditMenu = value;
                OnPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Wires the input view models in dependency order. Phase inputs get their initial volumes
        /// from the three volume fields.
        /// </summary>
        public AdvancedMenuViewModel(
            AdvancedRecipeFileManger fileManager,
            AdvancedRecipeCreator recipeCreator,
            AdvancedRecipeValueManagerBase advancedValueManager,
            PathServiceBase pathService)
        {
            mFileManager = fileManager;
            mRecipeCreator = recipeCreator;
            // A brew volume change goes to TargetVolumeChanged, which pushes the new total down to
            // every phase. A dilution or bypass mode change only redraws the plot.
            BrewInput = new Touch04.AdvancedBrewInputViewModel(advancedValueManager);
            BrewInput.VolumeChanged += TargetVolumeChanged;
            BrewInput.DilutionBypassModeChanged += () => UpdateRecipePlot();

            // Editing hides the main menu and shows the edit menu. LoadRecipe reverses this once a
            // recipe is picked.
            EditRecipeButton = new ClickButtonViewModel("edit\nrecipe");
            EditRecipeButton.Clicked += () =>
            {
                IsMainMenuOpen = false;
                RecipeEditMenu.Open();
            };

            SaveRecipeButton = new SelectionButtonViewModel("save\nrecipe");
            // The save button toggles the save menu; see ManageSaveMenu.
            SaveRecipeButton.Clicked += ManageSaveMenu;

            // Blooming starts at 375 of the 2000 brew volume. A change in its volume limits how
            // much turbulence may use.
            BloomingInput = new BloomingInputViewModel(advancedValueManager, mBloomingVolume, mBrewVolume, 12);
            BloomingInput.VolumeChanged += BloomingVolumeChanged;
            BloomingInput.InputChanged += () => UpdateRecipePlot();
            BloomingInput.Flow.MaxLength = 4;

            BloomToTurbulenceDelay = new DelayInputViewModel(advancedValueManager, 25);
            BloomToTurbulenceDelay.Delay.MaxLength = 3;
            BloomToTurbulenceDelay.InputChanged += () => UpdateRecipePlot();

            // Turbulence starts at 1000. Its maximum is what blooming leaves, 2000 - 375 = 1625,
            // and it is also told the full brew volume.
            TurbulenceInput = new TurbulenceInputViewModel(advancedValueManager, mTurbulenceVolume, mBrewVolume - mBloomingVolume, mBrewVolume, 16, 20);
            TurbulenceInput.DelayTime.MaxLength = 3;
            TurbulenceInput.VolumeChanged += TurbulenceVolumeChanged;
            TurbulenceInput.InputChanged += () => UpdateRecipePlot();
            TurbulenceInput.Flow.MaxLength = 4;

            TurbulenceToDevelopementDelay = new DelayInputViewModel(advancedValueManager, 25);
            TurbulenceToDevelopementDelay.Delay.MaxLength = 3;
            TurbulenceToDevelopementDelay.InputChanged += () => UpdateRecipePlot();

            // Development gets the remainder after blooming and turbulence, 2000 - 375 - 1000 =
            // 625, out of 2000.
            DevelopementInput = new DevelopementInputViewModel(advancedValueManager, mBrewVolume - mBloomingVolume - mTurbulenceVolume, mBrewVolume, 10);
            DevelopementInput.DelayTime.MaxLength = 3;
            DevelopementInput.InputChanged += () => UpdateRecipePlot();
            DevelopementInput.Flow.MaxLength = 4;

            AdvancedRecipePulses = new AdvancedRecipePulsesViewModel(advancedValueManager);

            // These assignments must come before the first UpdateRecipePlot, which hands
            // advancedRecipePhaseInputs to the pulse service.
            advancedRecipePhaseInputs.bloomInput = BloomingInput;
            advancedRecipePhaseInputs.bloomToTurbulenceDelayInput = BloomToTurbulenceDelay;
            advancedRecipePhaseInputs.turbulcenceInput = TurbulenceInput;
            advancedRecipePhaseInputs.turbulenceToDevelopementDelay = TurbulenceToDevelopementDelay;
            advancedRecipePhaseInputs.developementInput = DevelopementInput;

            // Recipes are saved under the advanced recipe location, with coffee and tea advanced
            // as the recipe types offered.
            RecipeSaveMenu = new RecipeSaveMenuViewModel(this, pathService.AdvancedRecipeLocation, Tone.Recipe.Models.RecipeTypes.coffeeAdvanced, Tone.Recipe.Models.RecipeTypes.teaAdvanced);
            // However the save menu closes (toggle, successful save, or Open), the save button is
            // deselected so it does not stay highlighted.
            RecipeSaveMenu.Closed += () => { SaveRecipeButton.IsSelected = false; };

            RecipeEditMenu = new AdvancedRecipeEditMenuViewModel(mFileManager, pathService);
            // Picking a recipe in the edit menu loads it into this menu's inputs.
            RecipeEditMenu.Selected += LoadRecipe;

            // The first plot and total time are computed only after every input exists, because
            // both methods read all phase view models.
            UpdateRecipePlot();
            BrewInput.Reload();
        }

        #region Public Methods
        /// <inheritdoc/>
        public override void Close() => IsOpen = false;

        /// <inheritdoc/>
        public override void Open()
        {
            // Reopening always resets to the main menu and closes both submenus, so the menu never
            // reopens inside a submenu.
            IsOpen = true;
            IsMainMenuOpen = true;
            RecipeSaveMenu.Close();
            RecipeEditMenu.Close();
        }

        public override void Collapse()
        {
            // Collapsing does the same as Close: it only hides the menu and leaves the submenus as
            // they are.
            IsOpen = false;
        }

        /// <inheritdoc/>
        public async Task SaveRecipeAsync(string category)
        {
            // Exceptions thrown by ValidateInputs propagate to the caller. Only a name clash is
            // handled here.
            try
            {
                ValidateInputs();
                TrySaveRecipe(category);
                RecipeSaveMenu.Close();
            }
            catch (NameAlreadyUsedException _)
            {
                // On "ok" the existing recipe is replaced and the save menu closes. On "cancel"
                // the menu stays open so the name can be changed.
                if (await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel"))
                {
                    OverwriteRecipe(category);
                    RecipeSaveMenu.Close();
                }
            }
        }
        #endregion



        #region Private Methods
        /// <summary>
        /// Builds a recipe from the current inputs and stores it under the category. A recipe name
        /// that already exists ends in NameAlreadyUsedException, which SaveRecipeAsync catches.
        /// </summary>
        private void TrySaveRecipe(string category)
        {
            AdvancedRecipeInputModel advancedRecipeInput;

            // Left on the selector means no dilution and no bypass, so both volume slots get 0
            // with mode none.
            if (BrewInput.DilutionBypassSelector.IsLeft)
            {
                advancedRecipeInput = AdvancedRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name,
                                                                    RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
                                                                                                category,
                                                                    BrewInput.GetGroundCoffee(),
                                                                    BrewInput.GetBrewVolume(),
                                                                    BrewInput.GetAdditionalDripTime(),
                                                                                               0, Tone.Recipe.Models.Touch04.DilutionModes.none,// Dilution Input
                                                                                               0,                // Dilution Temperature
                                                                                               0, Tone.Recipe.Models.Touch04.DilutionModes.none, // Bypass Input
                                                                                               0,             // Bypass Temperature
                                                                         advancedRecipePhaseInputs);
            }
            else if (BrewInput.DilutionBypassSelector.IsMiddle)
            {
                // Middle on the selector puts the shared volume, mode and temperature into the
                // dilution slots. The temperature is entered in Celsius and converted to Kelvin
                // before storing.
                advancedRecipeInput = AdvancedRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name,
                                                                RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
                                                                                                   category,
                                                                BrewInput.GetGroundCoffee(),
                                                                BrewInput.GetBrewVolume(),
                                                                BrewInput.GetAdditionalDripTime(),
                                                                BrewInput.GetDilutionBypassVolumeInMl(),   // Dilution Input
                                                                BrewInput.GetDilutionBypassMode(),
                                                                TemperatureConverter.ConvertCelsiusToKelvin(BrewInput.GetDilutionBypassTemperature()),          // Dilution Temperature
                                                                                                0, Tone.Recipe.Models.Touch04.DilutionModes.none, // Bypass Input
                                                                                                0,             // Bypass Temperature
                                                                advancedRecipePhaseInputs);
            }
            else
            {
                // Any other position puts the same shared values into the bypass slots instead,
                // and zeroes the dilution slots.
                advancedRecipeInput = AdvancedRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name,
                                                                RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
                                                                                                category,
                                                                BrewInput.GetGroundCoffee(),
                                                                BrewInput.GetBrewVolume(),
                                                                BrewInput.GetAdditionalDripTime(),
                                                                                                0, Tone.Recipe.Models.Touch04.DilutionModes.none,// Dilution Input
                                                                                                0,                // Dilution Temperature
                                                                BrewInput.GetDilutionBypassVolumeInMl(),  // Bypass Input
                                                                BrewInput.GetDilutionBypassMode(),
                                                                TemperatureConverter.ConvertCelsiusToKelvin(BrewInput.GetDilutionBypassTemperature()),          // Bypass Temperature
                                                                advancedRecipePhaseInputs);
            }
            // The creator turns the flat input model into a Touch04 recipe, and the file manager
            // persists it.
            Tone.Recipe.Models.Touch04.Touch04Recipe recipe = mRecipeCreator.CreateRecipe(advancedRecipeInput);
            mFileManager.StoreRecipe(category, recipe);
        }

        /// <summary>
        /// Builds the recipe exactly as TrySaveRecipe does, then removes the stored recipe with the
        /// same name in that category before storing the new one.
        /// </summary>
        private void OverwriteRecipe(string category)
        {
            AdvancedRecipeInputModel advancedRecipeInput;

            if (BrewInput.DilutionBypassSelector.IsLeft)
            {
                advancedRecipeInput = AdvancedRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name,
                                                                 RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
                                                                                                                 category,
                                                                 BrewInput.GetGroundCoffee(),
                                                                 BrewInput.GetBrewVolume(),
                                                                 BrewInput.GetAdditionalDripTime(),
                                                                                                0, Tone.Recipe.Models.Touch04.DilutionModes.none,// Dilution Input
                                                                                                0,                // Dilution Temperature
                                                                                                0, Tone.Recipe.Models.Touch04.DilutionModes.none, // Bypass Input
                                                                                                0,             // Bypass Temperature
                                                                          advancedRecipePhaseInputs);
            }
            else if (BrewInput.DilutionBypassSelector.IsMiddle)
            {
                advancedRecipeInput = AdvancedRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name,
                                                                 RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
                                                                                                                 category,
                                                                 BrewInput.GetGroundCoffee(), // Groundcoffee
                                                                 BrewInput.GetBrewVolume(),   // Brew Volume
                                                                 BrewInput.GetAdditionalDripTime(), // Additional Drip Time
                                                                 BrewInput.GetDilutionBypassVolumeInMl(), // Dilution
                                                                 BrewInput.GetDilutionBypassMode(), // Dilution Mode
                                                                 TemperatureConverter.ConvertCelsiusToKelvin(BrewInput.GetDilutionBypassTemperature()), // Dilution Temp
                                                                                                0, Tone.Recipe.Models.Touch04.DilutionModes.none, // Bypass Input
                                                                                                0,             // Bypass Temperature
                                                                  advancedRecipePhaseInputs);                                                            
            }
            else
            {
                advancedRecipeInput = AdvancedRecipeInputService.GetInput(RecipeSaveMenu.RecipeInfoInput.Name,
                                                                 RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
                                                                                                                 category,
                                                                 BrewInput.GetGroundCoffee(),
                                                                 BrewInput.GetBrewVolume(),
                                                                 BrewInput.GetAdditionalDripTime(),
                                                                                                0, Tone.Recipe.Models.Touch04.DilutionModes.none,// Dilution Input
                                                                                                0,                // Dilution Temperature
                                                                 BrewInput.GetDilutionBypassVolumeInMl(),  // Bypass Input
                                                                 BrewInput.GetDilutionBypassMode(),
                                                                 TemperatureConverter.ConvertCelsiusToKelvin(BrewInput.GetDilutionBypassTemperature()),          // Bypass Temperature
                                                                  advancedRecipePhaseInputs);
            }
            Tone.Recipe.Models.Touch04.Touch04Recipe recipe = mRecipeCreator.CreateRecipe(advancedRecipeInput);
            // The removal uses the name on the newly created recipe, so the old entry with that
            // name in this category is the one replaced.
            mFileManager.RemoveRecipe(category, recipe.Name);
            mFileManager.StoreRecipe(category, recipe);
        }

        /// <summary>
        /// Reads the stored recipe, converts it back into an input model and fills every input. It
        /// then returns from the edit menu to the main menu.
        /// </summary>
        private void LoadRecipe(Tone.Recipe.Models.ToneRecipeInfo recipeInfo)
        {
            // The stored recipe is cast to Touch04Recipe. Any other recipe type would throw
            // InvalidCastException here.
            AdvancedRecipeInputModel input = Tone.Recipe.Services.Touch04.AdvancedRecipeLoadService.LoadRecipeInput((Tone.Recipe.Models.Touch04.Touch04Recipe)mFileManager.LoadRecipe(recipeInfo));
            UpdateInputs(input);
            UpdateRecipePlot();
            RecipeEditMenu.Close();
            IsMainMenuOpen = true;
        }

        private void UpdateInputs(AdvancedRecipeInputModel input)
        {
            // The brew volume field is set before any phase input, so later derived volumes use
            // the loaded total.
            mBrewVolume = input.BrewVolume;
            BrewInput.GroundCoffee.Value = input.GroundCoffee.ToString();
            BrewInput.BrewVolume.Volume = mBrewVolume;
            BrewInput.DripTime.Value = input.AdditionalDripTime.ToString();

            // Dilution takes priority if both are set. A volume of 0 or a mode of none counts as
            // absent.
            if (input.DilutionVolume != 0 && input.DilutionMode != Tone.Recipe.Models.Touch04.DilutionModes.none)
            {
                BrewInput.LoadDilution(input.DilutionVolume, input.DilutionTemperature, input.DilutionMode);
            }
            else if (input.BypassVolume != 0 && input.BypassMode != Tone.Recipe.Models.Touch04.DilutionModes.none)
            {
                BrewInput.LoadBypass(input.BypassVolume, input.BypassTemperature, input.BypassMode);
            }
            else
            {
                // With neither dilution nor bypass, the selector is moved to left and its inputs
                // are disabled, which matches the left branch used when saving.
                BrewInput.DilutionBypassSelector.SelectLeft();
                BrewInput.DisableDilutionBypass();
            }

            // The loaded name is copied into the save menu, so saving right away hits the name
            // clash and offers to overwrite.
            RecipeSaveMenu.RecipeInfoInput.Name = input.Name;

            // The volume fields are updated together with their inputs, so handlers that fire
            // later compute remainders from the loaded values.
            mBloomingVolume = input.BloomInput.Volume;
            AdvancedRecipeLoadService.UpdateBloomInput(BloomingInput, input);
            // The delay before turbulence is stored on the turbulence phase, and the delay before
            // development on the development phase.
            BloomToTurbulenceDelay.Delay.Value = input.TurbulenceInput.PhaseDelay.ToString();

            mTurbulenceVolume = input.TurbulenceInput.Volume;
            AdvancedRecipeLoadService.UpdateTurbulenceInput(TurbulenceInput, input);
            TurbulenceToDevelopementDelay.Delay.Value = input.DevelopementInput.PhaseDelay.ToString();
            AdvancedRecipeLoadService.UpdateDevelopementInput(DevelopementInput, input);
            UpdateRecipePlot();
        }

        /// <summary>
        /// Pushes a new brew volume to every phase. For example, with 1500 total, blooming 375 and
        /// turbulence 1000, turbulence may use at most 1125 and development gets 125.
        /// </summary>
        private void TargetVolumeChanged(double volume)
        {
            mBrewVolume = volume;
            BloomingInput.UpdateTargetVolume(mBrewVolume);
            TurbulenceInput.UpdateMaxVolume(mBrewVolume - mBloomingVolume);
            TurbulenceInput.UpdateTargetVolume(mBrewVolume);

            // Development is recalculated only when the phases before it are valid. If turbulence
            // is enabled but invalid, development keeps its old volume.
            if (BloomingInput.IsValid && TurbulenceInput.IsEnabled && TurbulenceInput.IsValid)
            {
                DevelopementInput.UpdateVolume(mBrewVolume, mBrewVolume - mBloomingVolume - mTurbulenceVolume);
            }
            else if (BloomingInput.IsValid && !TurbulenceInput.IsEnabled)
            {
                // With turbulence disabled, development takes everything after blooming: 1500 -
                // 375 = 1125 in the example above.
                DevelopementInput.UpdateVolume(mBrewVolume, mBrewVolume - mBloomingVolume);
            }
        }

        /// <summary>
        /// Like TargetVolumeChanged, but the total stays the same. Blooming 500 of 2000 lets
        /// turbulence use at most 1500, and with turbulence at 1000 development gets 500.
        /// </summary>
        private void BloomingVolumeChanged(double volume)
        {
            mBloomingVolume = volume;
            TurbulenceInput.UpdateMaxVolume(mBrewVolume - mBloomingVolume);

            if (BloomingInput.IsValid && TurbulenceInput.IsEnabled && TurbulenceInput.IsValid)
            {
                DevelopementInput.UpdateVolume(mBrewVolume, mBrewVolume - mBloomingVolume - mTurbulenceVolume);
            }
            else if (BloomingInput.IsValid && !TurbulenceInput.IsEnabled)
            {
                DevelopementInput.UpdateVolume(mBrewVolume, mBrewVolume - mBloomingVolume);
            }
        }

        /// <summary>
        /// Development is updated unconditionally here. For example, 2000 - 375 - 800 = 825 when
        /// turbulence becomes 800.
        /// </summary>
        private void TurbulenceVolumeChanged(double volume)
        {
            mTurbulenceVolume = volume;
            DevelopementInput.UpdateVolume(mBrewVolume, mBrewVolume - mBloomingVolume - mTurbulenceVolume);
        }

        /// <summary>
        /// Regenerates the pulse plot when the three volume phases are valid; delays are not
        /// checked here. The total time is refreshed either way.
        /// </summary>
        private void UpdateRecipePlot()
        {
            if (BloomingInput.IsValid && TurbulenceInput.IsValid && DevelopementInput.IsValid)
            {
                List<AdvancedPulseModel> pulses;

                if (BrewInput.DilutionBypassSelector.IsLeft)
                {
                    pulses = advancedRecipePlotManager.GeneratePulseList(advancedRecipePhaseInputs, 0, Tone.Recipe.Models.Touch04.DilutionModes.none);
                }
                else if (BrewInput.DilutionBypassVolume.IsInputValid)
                {
                    pulses = advancedRecipePlotManager.GeneratePulseList(advancedRecipePhaseInputs, BrewInput.GetDilutionBypassVolumeInMl(), BrewInput.GetDilutionBypassMode());
                }
                else
                {
                    pulses = advancedRecipePlotManager.GeneratePulseList(advancedRecipePhaseInputs, 0, Tone.Recipe.Models.Touch04.DilutionModes.none);
                }
                AdvancedRecipePulses.Update(pulses);
            }
            
            UpdateTotalTime();
        }

        /// <summary>
        /// Sums the phase times and both delays, rounded to one decimal, and shows the result only
        /// when all five inputs are valid.
        /// </summary>
        private void UpdateTotalTime()
        {
            if (BloomingInput.IsValid &&
                BloomToTurbulenceDelay.IsValid &&
                TurbulenceInput.IsValid &&
                TurbulenceToDevelopementDelay.IsValid &&
                DevelopementInput.IsValid)
            {
                // Math.Round rounds midpoints to even by default. For example, 30 + 25 + 40.25 +
                // 25 + 20 = 140.25 becomes 140.2. double.Parse reads the delay text with the
                // current culture.
                BrewInput.UpdateTotalTime(
                    Math.Round(BloomingInput.Time +
                    double.Parse(BloomToTurbulenceDelay.Delay.Value) +
                    TurbulenceInput.Time +
                    double.Parse(TurbulenceToDevelopementDelay.Delay.Value) +
                    DevelopementInput.Time, 1));
            }
        }

        /// <summary>
        /// Toggles the save menu: a second click closes it. Its Closed handler then deselects the
        /// button.
        /// </summary>
        private void ManageSaveMenu(SelectionButtonViewModel button)
        {
            if (RecipeSaveMenu.IsOpen)
            {
                RecipeSaveMenu.Close();
                return;
            }

            RecipeSaveMenu.Open();
        }

        /// <summary>
        /// Checks inputs in a fixed order and throws on the first failure, so only that message is
        /// reported.
        /// </summary>
        private void ValidateInputs()
        {
            if (!BrewInput.AreInputsValid()) { throw new Exception("Input is invalid"); }
            if (!BloomingInput.IsValid) { throw new Exception("Blooming input is invalid"); }
            // A disabled turbulence phase and its delay before it are not checked. The same rule
            // applies to development below.
            if (TurbulenceInput.IsEnabled)
            {
                if (!TurbulenceInput.IsValid || !BloomToTurbulenceDelay.IsValid)
                {
                    throw new Exception("Turbulence input is invalid");
                }
            }

            if (DevelopementInput.IsEnabled)
            {
                if (!DevelopementInput.IsValid || !TurbulenceToDevelopementDelay.IsValid)
                {
                    throw new Exception("Developement input is invalid");
                }
            }

        }
        #endregion
    }
}
