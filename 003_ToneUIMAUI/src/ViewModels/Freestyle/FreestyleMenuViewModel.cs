/*
 * Runs the freestyle recipe editor: an ordered list of pulse view models with exactly one
 * selected, a shared PulseInput editor, and save and edit sub-menus. Edits made in PulseInput are
 * applied to the selected pulse. After each edit that changes size, all pulses are rescaled to fit
 * a fixed total width, and the recipe's total time and volume are shown again. Selecting, adding,
 * removing or loading pulses goes through SelectPulse, which also moves the editor and loads its
 * values. Saving checks every pulse, builds a recipe from the pulse list through the recipe
 * creator and stores it with the file manager. Loading clears the list and rebuilds it from a
 * stored recipe.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Tone.Recipe.Creation.Freestyle.Touch03;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Services.Touch03;
using Tone.Recipe.Values;
using Tone.UI.MAUI.Models.Freestyle;
using Tone.UI.MAUI.Services.Freestyle;
using Tone.UI.MAUI.Services.Freestyle.Touch03;
using Math = System.Math;

namespace Tone.UI.MAUI
{
    public class FreestyleMenuViewModel : MenuViewModel
    {
        /// <summary>
        /// At most 20 pulses; AddPulse does nothing once this count is reached.
        /// </summary>
        private readonly int maxAmountOfPulses = 20;
        /// <summary>
        /// Unscaled space between neighbouring pulses. It shrinks with the same factor as the
        /// pulses.
        /// </summary>
        private readonly double pulseGap = 10;
        /// <summary>
        /// Width that all pulses plus the gaps between them must fit into.
        /// </summary>
        private readonly double maxPulsesWidth = 1500;

        private FreestylePulseViewModel mSelectedPulse;
        /// <summary>
        /// The arguments are, in order, volume, temperature, flow and delay. The first pulse has no
        /// delay, and pulses added later default to a delay of 10. mInitialPulse goes to the first
        /// pulse and the editor as it is, while the default is passed through CreatePulse.
        /// </summary>
        private FreeestylePulseModel mInitialPulse = new(100, 95, 8, 0);
        private FreeestylePulseModel mNewDefaultPulse = new(100, 95, 8, 10);
        private FreestyleRecipeFileManger mFileManager;
        private FreestyleRecipeCreator mRecipeCreator;
        private AdvancedRecipeValueManagerBase mValueManager;

        private bool _IsMainMenuOpen = true;

        public bool IsMainMenuOpen
        {
            get { return _IsMainMenuOpen; }
            set { 
                if(_IsMainMenuOpen == value) return;
                _IsMainMenuOpen = value;
                OnPropertyChanged();
            }
        }

        private FreestyleBrewInputViewModel _FreestyleBrewInput;

        public FreestyleBrewInputViewModel FreestyleBrewInput
        {
            get { return _FreestyleBrewInput; }
            set { 
                if(object.Equals(_FreestyleBrewInput, value)) return;
                _FreestyleBrewInput = value;
                OnPropertyChanged();
            }
        }

        private ClickButtonViewModel _EditRecipeButton;

        public ClickButtonViewModel EditRecipeButton
        {
            get { return _EditRecipeButton; }
            set { 
                if(object.Equals(_EditRecipeButton, value)) return;
                _EditRecipeButton = value;
                OnPropertyChanged();
            }
        }

        private SelectionButtonViewModel _SaveRecipeButton;

        public SelectionButtonViewModel SaveRecipeButton
        {
            get { return _SaveRecipeButton; }
            set { 
                if(object.Equals(_SaveRecipeButton, value)) return;
                _SaveRecipeButton = value;
                OnPropertyChanged();
            }
        }

        private PulseInputViewModel _PulseInput;

        public PulseInputViewModel PulseInput
        {
            get { return _PulseInput; }
            set { 
                if(object.Equals(_PulseInput, value)) return;
                _PulseInput = value;
                OnPropertyChanged();
            }
        }

        private double _PulseGap;

        public double PulseGap
        {
            get { return _PulseGap; }
            set { 
                if(_PulseGap == value) return;
                _PulseGap = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<FreestylePulseViewModel> _FreestylePulses;

        public ObservableCollection<FreestylePulseViewModel> FreestylePulses
        {
            get { return _FreestylePulses; }
            set { 
                if(object.Equals(FreestylePulses, value)) return;
                _FreestylePulses = value;
                OnPropertyChanged();
            }
        }

        private SaveFreestyleRecipeMenuViewModel _SaveFreestyleRecipeMenu;

        public SaveFreestyleRecipeMenuViewModel SaveFreestyleRecipeMenu
        {
            get
            { return _SaveFreestyleRecipeMenu; }
            set
            {
                if (object.Equals(_SaveFreestyleRecipeMenu, value)) return;
                _SaveFreestyleRecipeMenu = value;
                OnPropertyChanged();
            }
        }

        private FreestyleRecipeEditMenuViewModel _RecipeEditMenu;

        public FreestyleRecipeEditMenuViewModel RecipeEditMenu
        {
            get { return _RecipeEditMenu; }
            set { 
                if(object.Equals(_RecipeEditMenu, value)) return;
                _RecipeEditMenu = value;
                OnPropertyChanged();
            }
        }

        public FreestyleMenuViewModel(FreestyleRecipeFileManger fileManager, FreestyleRecipeCreator recipeCreator, AdvancedRecipeValueManagerBase valueManager, PathServiceBase pathService)
        {
            mFileManager = fileManager;
            mRecipeCreator = recipeCreator;
            mValueManager = valueManager;

            FreestyleBrewInput = new FreestyleBrewInputViewModel(122, 157);

            EditRecipeButton = new ClickButtonViewModel("edit\nrecipe");
            // Editing replaces the main menu with the edit menu. LoadRecipe switches back to the
            // main menu.
            EditRecipeButton.Clicked += () =>
            {
                IsMainMenuOpen = false;
                RecipeEditMenu.Open();
            };

            SaveRecipeButton = new SelectionButtonViewModel("save\nrecipe", false);
            SaveRecipeButton.Clicked += ManageSaveMenu;

            SaveFreestyleRecipeMenu = new SaveFreestyleRecipeMenuViewModel(this);
            // Keeps the save button's selected state in line with the save menu when that menu
            // closes.
            SaveFreestyleRecipeMenu.Closed += () =>
            {
                SaveRecipeButton.IsSelected = false;
            };

            RecipeEditMenu = new FreestyleRecipeEditMenuViewModel(mFileManager, pathService);
            RecipeEditMenu.Selected += LoadRecipe;

            #region pulses
            // The list starts with one pulse, already selected. Its Select event is wired here by
            // hand because it is not created through CreatePulse.
            FreestylePulses = new();
            FreestylePulses.Add(new FreestylePulseViewModel(mValueManager, mInitialPulse, true));
            mSelectedPulse = FreestylePulses[0];
            foreach (var pulse in FreestylePulses)
            {
                pulse.Select += SelectPulse;
            }
            #endregion

            PulseInput = new PulseInputViewModel(mValueManager, mInitialPulse, GetTotalVolume());
            // A volume change alters both the selected pulse's width and the total volume, so the
            // editor's total, the scaling and the summary are all refreshed.
            PulseInput.VolumeChanged += (double volume) =>
            {
                mSelectedPulse.UpdateVolume(volume);
                PulseInput.UpdateTotalVolume(GetTotalVolume());
                ScalePulses();
                UpdateRecipeInfoOutput();
            };

            // Temperature affects neither size nor totals, so no rescale or summary update
            // follows.
            PulseInput.TemperatureChanged += (double temperature) =>
            {
                mSelectedPulse.UpdateTemperature(temperature);
            };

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
            #region initial state
            PulseInput.Position = FreestylePulsePositionService.GetPosition(FreestylePulses.ToArray(), 0);
            PulseInput.Remove += RemovePulse;
            PulseInput.Add += AddPulse;
            // The first pulse's delay cannot be edited. SelectPulse applies the same rule whenever
            // index 0 is selected.
            PulseInput.Delay.IsEnabled = false;
            UpdateRecipeInfoOutput();
            #endregion
        }

        /// <summary>
        /// Only hides this menu; the open state of the sub-menus is left as it is.
        /// </summary>
        public override void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Opening always starts on the main menu, with both sub-menus closed.
        /// </summary>
        public override void Open()
        {
            IsOpen = true;
            IsMainMenuOpen = true;
            SaveFreestyleRecipeMenu.Close();
            RecipeEditMenu.Close();
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Validation failures throw a plain Exception, which this method does not catch, so it
        /// reaches the caller. A NameAlreadyUsedException raised while saving asks the user whether
        /// to overwrite. Choosing cancel leaves the save menu open.
        /// </summary>
        public async Task SaveRecipeAsync(string category)
        {
            try
            {
                ValidateInputs();
                TrySaveRecipe(category);
                SaveFreestyleRecipeMenu.Close();
            }
            catch (NameAlreadyUsedException e)
            {
                if(await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel"))
                {
                    OverwriteRecipe(category);
                    SaveFreestyleRecipeMenu.Close();
                }
            }
        }

        private void TrySaveRecipe(string category)
        {
            var input = FreestyleRecipeInputService.GetInput(
                FreestyleBrewInput.RecipeNameInput,
                GetRecipeType(),
                category,
                GetTotalVolume(),
                FreestyleBrewInput.BeverageTypeSelector.SelectedBeverageType,
                FreestylePulses.ToArray());

            var recipe = mRecipeCreator.CreateRecipe(input);

            mFileManager.StoreRecipe(category, recipe);
        }

        /// <summary>
        /// Builds the same recipe as TrySaveRecipe, removes any stored recipe with that name in the
        /// category, and then stores the new one.
        /// </summary>
        private void OverwriteRecipe(string category)
        {
            var input = FreestyleRecipeInputService.GetInput(
               FreestyleBrewInput.RecipeNameInput,
               GetRecipeType(),
               category,
               GetTotalVolume(),
               FreestyleBrewInput.BeverageTypeSelector.SelectedBeverageType,
               FreestylePulses.ToArray());

            var recipe = mRecipeCreator.CreateRecipe(input);

            mFileManager.RemoveRecipe(category, recipe.Name);
            mFileManager.StoreRecipe(category, recipe);
        }

        /// <summary>
        /// Every pulse is deselected first so that exactly one stays highlighted. The editor is
        /// then moved to the pulse's index and loaded with its values and the current total volume.
        /// </summary>
        private void SelectPulse(FreestylePulseViewModel pulse)
        {
            mSelectedPulse = pulse;
            foreach (var p in FreestylePulses)
            {
                p.IsSelected = false;
            }
            mSelectedPulse.IsSelected = true;
            PulseInput.Position = FreestylePulsePositionService.GetPosition(FreestylePulses.ToArray(), FreestylePulses.IndexOf(mSelectedPulse));

            if(FreestylePulses.IndexOf(pulse) == 0)
            {
                PulseInput.Delay.IsEnabled = false;
            }
            else { PulseInput.Delay.IsEnabled = true; }

            PulseInput.UpdateInput(pulse.Pulse, GetTotalVolume());
        }

        /// <summary>
        /// The first pulse can never be removed. For any other pulse, index − 1 is at least 0, so
        /// the previous pulse takes the selection. Example: with pulses A, B, C and B selected, B
        /// is removed and A becomes selected.
        /// </summary>
        private void RemovePulse()
        {
            FreestylePulseViewModel pulseToRemove = mSelectedPulse;
            if (FreestylePulses.IndexOf(pulseToRemove) != 0)
            {
                int index = FreestylePulses.IndexOf(pulseToRemove);
                FreestylePulses.Remove(pulseToRemove);
                ScalePulses();
                UpdateRecipeInfoOutput();
                // pulseToRemove is the selected pulse, so this normally holds and the editor moves
                // off the removed pulse.
                if(pulseToRemove.IsSelected)
                {
                    SelectPulse(FreestylePulses[index - 1]);
                }
            }
            
        }
        /// <summary>
        /// The new pulse is inserted right after the selected one and then selected. Example: with
        /// 3 pulses and index 1 selected, it goes in at index 2. The rescale runs before
        /// SelectPulse, so the editor is placed using the new widths.
        /// </summary>
        private void AddPulse()
        {
            if(FreestylePulses.Count < maxAmountOfPulses)
            {
                FreestylePulseViewModel pulseToAdd = mSelectedPulse;
                int index = FreestylePulses.IndexOf(pulseToAdd) + 1;

                FreestylePulses.Insert(index, CreatePulse(mNewDefaultPulse));
                ScalePulses();
                SelectPulse(FreestylePulses[index]);
                UpdateRecipeInfoOutput();
            }
        }

        /// <summary>
        /// Every pulse made here gets a new model built from the given one and is wired to
        /// SelectPulse.
        /// </summary>
        private FreestylePulseViewModel CreatePulse(FreeestylePulseModel model)
        {
            FreeestylePulseModel newModel = new FreeestylePulseModel(model);

            var pulse = new FreestylePulseViewModel(mValueManager, newModel);
            pulse.Select += SelectPulse;

            return pulse;
        }

        /// <summary>
        /// The scale factor is only ever 1 or less; pulses shrink to fit but are never stretched.
        /// Example: three pulses with unscaled widths that sum to 1580 need 1580 + 2 × 10 = 1600
        /// units, so the factor is 1500 / 1600 = 0.9375 and the gap becomes 9.375.
        /// </summary>
        private void ScalePulses()
        {
            double totalWidth = 0;
            double scaleFactor;
            foreach (var pulse in FreestylePulses)
            {
                totalWidth += pulse.TotalWidth;
            }
            totalWidth = totalWidth + ((FreestylePulses.Count - 1) * pulseGap);


            if (totalWidth > maxPulsesWidth)
            {
                scaleFactor = maxPulsesWidth / totalWidth;
            }
            else { scaleFactor = 1; }
            foreach (var pulse in FreestylePulses)
            {
                pulse.ScaleWidth(scaleFactor);
            }
            PulseGap = pulseGap * scaleFactor;
        }

        /// <summary>
        /// Total time adds the pulse and delay times of all pulses. The volume shown is rounded to
        /// one decimal.
        /// </summary>
        private void UpdateRecipeInfoOutput()
        {
            FreestyleBrewInput.Time = GetTotalTime();
            FreestyleBrewInput.Volume.Volume = Math.Round(GetTotalVolume(), 1);
        }

        private double GetTotalTime()
        {
            double total = 0;
            foreach (var pulse in FreestylePulses)
            {
                total += pulse.Pulse.PulseTime + pulse.Pulse.DelayTime;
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
        /// The loaded recipe is cast to Touch03Recipe. The beverage selector is replaced with a new
        /// one rather than updated, and the view returns from the edit menu to the main menu.
        /// </summary>
        private void LoadRecipe(ToneRecipeInfo recipeInfo)
        {
            var recipe = (Touch03Recipe)mFileManager.LoadRecipe(recipeInfo);
            FreestyleRecipeInputModel input = FreestyleRecipeLoadService.LoadRecipeInput(recipe);
            LoadPulses(input);
            FreestyleBrewInput.BeverageTypeSelector = new BeverageTypeSelectorViewModel(input.BeverageType);
            FreestyleBrewInput.RecipeNameInput = recipe.Name;
            RecipeEditMenu.Close();
            IsMainMenuOpen = true;
        }

        /// <summary>
        /// The order matters: pulses are rebuilt first, then scaled, then the first one is selected
        /// so that the editor and its delay lock match, and then the totals are refreshed.
        /// FreestylePulses[0] requires the input to contain at least one pulse.
        /// </summary>
        private void LoadPulses(FreestyleRecipeInputModel input)
        {
            FreestylePulses.Clear();
            foreach (var pulse in input.FreestylePulseInputs)
            {
                FreestylePulses.Add(CreatePulse(new FreeestylePulseModel(pulse.Volume, pulse.Temperature, pulse.Flow, pulse.Delay)));
            }

            ScalePulses();
            SelectPulse(FreestylePulses[0]);
            UpdateRecipeInfoOutput();
        }

        /// <summary>
        /// Toggles the save menu; the menu's Closed handler clears the button state.
        /// </summary>
        private void ManageSaveMenu(SelectionButtonViewModel button)
        {
            if (SaveFreestyleRecipeMenu.IsOpen)
            {
                SaveFreestyleRecipeMenu.Close();
                return;
            }
            SaveFreestyleRecipeMenu.Open();
        }

        /// <summary>
        /// Only tea and coffee map to a recipe type; any other beverage type throws.
        /// </summary>
        private RecipeTypes GetRecipeType()
        {
            if (FreestyleBrewInput.BeverageTypeSelector.SelectedBeverageType == BeverageTypes.tea)
            {
                return RecipeTypes.teaFreestyle;
            }
            else if (FreestyleBrewInput.BeverageTypeSelector.SelectedBeverageType == BeverageTypes.coffee)
            {
                return RecipeTypes.coffeeFreestyle;
            }
            else
            {
                throw new Exception("invalid beverage type");
            }
        }

        /// <summary>
        /// PulseInput only holds the values of the selected pulse, so each pulse is selected in
        /// turn to check it. The previous selection is restored whether the check passes or fails,
        /// but the selection events still fire along the way.
        /// </summary>
        private void ValidateInputs()
        {
            var prevPulse = mSelectedPulse;
            foreach (var pulse in FreestylePulses)
            {
                SelectPulse(pulse);
                if (!PulseInput.IsValid) 
                {
                    SelectPulse(prevPulse);
                    throw new Exception("Input is invalid"); 
                }
            }
            SelectPulse(prevPulse);
        }
    }
}
