/*
 * Drives the popup for creating a basic tea recipe from a volume, a temperature and an optional
 * name. Open resets both inputs to the value manager's defaults in the units currently selected in
 * UnitManager. Every change from the +/- buttons or from typing is range-checked against that
 * manager and refreshes a suggested name built from recipe type, volume and temperature. Saving
 * re-validates, converts the inputs to grams and Celsius where needed, builds the recipe through
 * the creator and stores it via the file manager, then raises Created and Closed. A name clash is
 * caught and, once the user confirms in an alert, the stored recipe is removed and written again.
 */
using Microsoft.Maui.Graphics;
using System.Xml.Linq;
using Tone.Recipe.Creation.Basic.Touch03;
using Tone.Recipe.Creation.Basic.Touch03.Tea;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Values;
using Tone.Recipe.Values.Touch03;
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services.Basic;
using Application = Microsoft.Maui.Controls.Application;
using Tone.UI.MAUI.Models.Freestyle;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI
{
    public class BasicTeaRecipeCreationViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Supplies the defaults, step sizes and inclusive min/max limits that every button handler
        /// and validator below reads.
        /// </summary>
        private BasicRecipeValueManager mValueManager = new BasicRecipeValueManager();
        private BasicRecipeCreator mRecipeCreator = new BasicRecipeCreator();
        private BasicRecipeFileManager mFileManager = new BasicRecipeFileManager(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), new Touch03PathService());
        /// <summary>
        /// mRecipeType and mRecipeCategory are set only by Open and feed both the suggested name
        /// and the saved recipe, so Open must run before the user can save.
        /// </summary>
        private RecipeTypes mRecipeType;
        private string mRecipeCategory;

        /// <summary>
        /// White at 75% alpha, with channels given as floats from 0 to 1.
        /// </summary>
        private Color mSemiTransparentBackground = new Color(1, 1, 1, 0.75f);
        private bool mIsOpen;
        private ClickButtonViewModel mVolumeIncreaseButton;
        private ValueInputViewModel mVolumeValueInput;
        private ClickButtonViewModel mVolumeDecreaseButton;
        private ClickButtonViewModel mTemperatureIncreaseButton;
        private ValueInputViewModel mTemperatureValueInput;
        private ClickButtonViewModel mTemperatureDecreaseButton;
        private RecipeNameInputViewModel mRecipeNameInput;
        private ClickButtonViewModel mSaveButton;
        private ClickButtonViewModel mCloseButton;
        private bool mIsError;
        private string mErrorMessage;

        #endregion //Fields

        #region Properties

        public Color SemiTransparentBackground
        {
            get => mSemiTransparentBackground;
            set
            {
                if (Equals(mSemiTransparentBackground, value))
                {
                    return;
                }

                mSemiTransparentBackground = value;
                OnPropertyChanged();
            }
        }

        public bool IsOpen
        {
            get => mIsOpen;
            set
            {
                if (mIsOpen == value)
                {
                    return;
                }

                mIsOpen = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel VolumeIncreaseButton
        {
            get => mVolumeIncreaseButton;
            set
            {
                if (Equals(mVolumeIncreaseButton, value))
                {
                    return;
                }

                mVolumeIncreaseButton = value;
                OnPropertyChanged();
            }
        }

        public ValueInputViewModel VolumeValueInput
        {
            get => mVolumeValueInput;
            set
            {
                if (Equals(mVolumeValueInput, value))
                {
                    return;
                }

                mVolumeValueInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel VolumeDecreaseButton
        {
            get => mVolumeDecreaseButton;
            set
            {
                if (Equals(mVolumeDecreaseButton, value))
                {
                    return;
                }

                mVolumeDecreaseButton = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel TemperatureIncreaseButton
        {
            get => mTemperatureIncreaseButton;
            set
            {
                if (Equals(mTemperatureIncreaseButton, value))
                {
                    return;
                }

                mTemperatureIncreaseButton = value;
                OnPropertyChanged();
            }
        }

        public ValueInputViewModel TemperatureValueInput
        {
            get => mTemperatureValueInput;
            set
            {
                if (Equals(mTemperatureValueInput, value))
                {
                    return;
                }

                mTemperatureValueInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel TemperatureDecreaseButton
        {
            get => mTemperatureDecreaseButton;
            set
            {
                if (Equals(mTemperatureDecreaseButton, value))
                {
                    return;
                }

                mTemperatureDecreaseButton = value;
                OnPropertyChanged();
            }
        }

        public RecipeNameInputViewModel RecipeNameInput
        {
            get => mRecipeNameInput;
            set
            {
                if (Equals(mRecipeNameInput, value))
                {
                    return;
                }

                mRecipeNameInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel SaveButton
        {
            get => mSaveButton;
            set
            {
                if (Equals(mSaveButton, value))
                {
                    return;
                }

                mSaveButton = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel CloseButton
        {
            get => mCloseButton;
            set
            {
                if (Equals(mCloseButton, value))
                {
                    return;
                }

                mCloseButton = value;
                OnPropertyChanged();
            }
        }

        public bool IsError
        {
            get => mIsError;
            set
            {
                if (mIsError == value)
                {
                    return;
                }

                mIsError = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => mErrorMessage;
            set
            {
                if (string.Equals(mErrorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                mErrorMessage = value;
                OnPropertyChanged();
            }
        }

        #endregion //Properties

        #region Events

        /// <summary>
        /// Created starts with an empty handler, so it can be invoked with no subscribers. Closed
        /// starts with none, so a subscriber must be attached before the popup is saved or closed.
        /// </summary>
        public event Action<ToneRecipeInfo> Created = (recipeModel) => { };
        public event Action Closed;

        #endregion //Events

        #region Constructors

        public BasicTeaRecipeCreationViewModel()
        {
            VolumeIncreaseButton = new ClickButtonViewModel("+");
            VolumeIncreaseButton.Clicked += IncreaseVolume;

            VolumeValueInput = new ValueInputViewModel();
            VolumeValueInput.InputChanged += ValidateVolumeInput;
            // This unit is only a starting value; Open replaces it with the unit currently
            // selected in UnitManager.
            VolumeValueInput.Unit = UnitConverter.ToString(VolumeUnits.unze);

            VolumeDecreaseButton = new ClickButtonViewModel("-");
            VolumeDecreaseButton.Clicked += DecreaseVolume;


            TemperatureIncreaseButton = new ClickButtonViewModel("+");
            TemperatureIncreaseButton.Clicked += IncreaseTemperature;

            TemperatureValueInput = new ValueInputViewModel();
            TemperatureValueInput.InputChanged += ValidateTemperatureInput;
            TemperatureValueInput.MaxLength = 3;

            TemperatureDecreaseButton = new ClickButtonViewModel("-");
            TemperatureDecreaseButton.Clicked += DecreaseTemperature;


            RecipeNameInput = new RecipeNameInputViewModel("Create a name for your \ntea recipe");


            SaveButton = new ClickButtonViewModel("save");
            SaveButton.Clicked += SaveRecipeAsync;

            CloseButton = new ClickButtonViewModel("X");
            CloseButton.Clicked += CloseButtonClicked;
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Only hides the popup. Closed is raised by CloseButtonClicked and by a successful save,
        /// not here.
        /// </summary>
        public void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Resets the popup for a new recipe: clears any error, loads the default volume and
        /// temperature as current-culture text and marks both inputs valid. It also clears the
        /// typed name, so saving falls back to the regenerated suggested name.
        /// </summary>
        public void Open(RecipeTypes recipeType, string recipeCategory)
        {
            IsOpen = true;
            IsError = false;

            mRecipeType = recipeType;
            mRecipeCategory = recipeCategory;

            VolumeValueInput.Value = mValueManager.DefaultVolume.ToString();
            VolumeValueInput.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            VolumeValueInput.IsInputValid = true;

            TemperatureValueInput.Value = mValueManager.DefaulteTemperature.ToString();
            TemperatureValueInput.Unit = UnitConverter.ToString(UnitManager.Instance.TemperatureUnit);
            TemperatureValueInput.IsInputValid = true;

            RecipeNameInput.Name = string.Empty;
            UpdateDefaultRecipeName();
        }

        /// <summary>
        /// Adds one step to the shown volume and writes it back only if the result stays at or
        /// below MaxVolume. For example, with step 1 and max 12, 11 becomes 12 but 12 stays 12.
        /// Text that does not parse as a number makes the click do nothing.
        /// </summary>
        private void IncreaseVolume()
        {
            try
            {
                var text = VolumeValueInput.Value;
                var volume = Convert.ToDouble(text);
                volume += mValueManager.VolumeSteps;

                if (volume <= mValueManager.MaxVolume)
                {
                    text = volume.ToString();
                    VolumeValueInput.Value = text;
                    UpdateDefaultRecipeName();
                }
            }
            catch 
            {
                return;
            }
        }

        /// <summary>
        /// Mirrors IncreaseVolume: the lowered value is applied only when it stays at or above
        /// MinVolume.
        /// </summary>
        private void DecreaseVolume()
        {
            try
            {
                var text = VolumeValueInput.Value;
                var volume = Convert.ToDouble(text);
                volume -= mValueManager.VolumeSteps;

                if (volume >= mValueManager.MinVolume)
                {
                    text = volume.ToString();
                    VolumeValueInput.Value = text;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Temperature counterparts of the volume step handlers, bounded by MaxTemperature here and
        /// by MinTemperature in DecreaseTemperature.
        /// </summary>
        private void IncreaseTemperature()
        {
            try
            {
                var text = TemperatureValueInput.Value;
                var temperature = Convert.ToDouble(text);
                temperature += mValueManager.TemperatureSteps;

                if (temperature <= mValueManager.MaxTemperature)
                {
                    text = temperature.ToString();
                    TemperatureValueInput.Value = text;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {
                return;
            }
        }

        private void DecreaseTemperature()
        {
            try
            {
                var text = TemperatureValueInput.Value;
                var temperature= Convert.ToDouble(text);
                temperature -= mValueManager.TemperatureSteps;

                if (temperature >= mValueManager.MinTemperature)
                {
                    text = temperature.ToString();
                    TemperatureValueInput.Value = text;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Handler for the save button; it is async void because it awaits the overwrite alert. Any
        /// failure in validation, creation or storage reaches the final catch and is shown through
        /// IsError and ErrorMessage, leaving the popup open.
        /// </summary>
        private async void SaveRecipeAsync()
        {
            try
            {
                IsError = false;
                ValidateInput();
                TrySaveRecipe();
                // Close and Closed run only after the recipe was stored and Created was raised.
                Close();
                Closed();
            }
            catch(NameAlreadyUsedException nameAlreadyUsed)
            {
                // The save reported a name clash, so the user decides whether the existing recipe
                // is replaced. Choosing cancel leaves the popup open with no error shown.
                var shouldRecipeBeOverwritten = await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel");
                if(shouldRecipeBeOverwritten)
                {
                    try
                    {
                        // On this path only Closed is raised; Created is not.
                        OverwriteRecipe();
                        Close();
                        Closed();
                    }
                    catch (Exception ex)
                    {
                        IsError = true;
                        ErrorMessage = ex.Message;
                    }
                }
            }
            catch (Exception e)
            {
                IsError = true;
                ErrorMessage = e.Message;
            }
        }

        /// <summary>
        /// Builds the input model, derives the file entry and the recipe content from it, writes
        /// the file and then notifies listeners. A NameAlreadyUsedException thrown from here is
        /// handled by SaveRecipeAsync.
        /// </summary>
        private void TrySaveRecipe()
        {
            var recipeInput = GetRecipeInput();
            var recipeModel = new ToneRecipeInfo(recipeInput.FileName, recipeInput.RecipeType, recipeInput.Category);
            var recipe = mRecipeCreator.CreateRecipe(recipeInput);
            mFileManager.StoreRecipe(recipeModel, recipe);
            Created(recipeModel);
        }

        /// <summary>
        /// Uses the same construction as TrySaveRecipe, but removes the existing entry first and
        /// then stores the new recipe in its place.
        /// </summary>
        private void OverwriteRecipe()
        {
            var recipeInput = GetRecipeInput();
            var recipeModel = new ToneRecipeInfo(recipeInput.FileName, recipeInput.RecipeType, recipeInput.Category);
            var recipe = mRecipeCreator.CreateRecipe(recipeInput);
            mFileManager.RemoveRecipe(recipeModel);
            mFileManager.StoreRecipe(recipeModel, recipe);
            return;
        }

        /// <summary>
        /// Re-runs both validators on the current text before reading IsInputValid, so the flags
        /// reflect what is shown. Each thrown message reaches the user through the catch in
        /// SaveRecipeAsync.
        /// </summary>
        private void ValidateInput()
        {
            ValidateVolumeInput();
            ValidateTemperatureInput();

            if (!VolumeValueInput.IsInputValid)
            {
                throw new Exception("Volume input is invalid");
            }
            if (!TemperatureValueInput.IsInputValid)
            {
                throw new Exception("Temperature input is invalid");
            }
        }

        /// <summary>
        /// Runs on every typed change and before saving. A value from MinVolume to MaxVolume
        /// inclusive also refreshes the suggested name. Out-of-range or unparsable text only clears
        /// IsInputValid and leaves the name as it was.
        /// </summary>
        private void ValidateVolumeInput()
        {
            try
            {
                var volume = Convert.ToDouble(VolumeValueInput.Value);

                if (volume > mValueManager.MaxVolume || volume < mValueManager.MinVolume)
                {
                    VolumeValueInput.IsInputValid = false;
                }
                else
                {
                    VolumeValueInput.IsInputValid = true;
                    UpdateDefaultRecipeName();
                }
                
            }
            catch
            {
                VolumeValueInput.IsInputValid = false;
            }
        }

        /// <summary>
        /// Applies the same rules to temperature, using MinTemperature and MaxTemperature
        /// inclusively.
        /// </summary>
        private void ValidateTemperatureInput()
        {
            try
            {
                var temperature = Convert.ToDouble(TemperatureValueInput.Value);

                if ((temperature > mValueManager.MaxTemperature || temperature < mValueManager.MinTemperature))
                {
                    TemperatureValueInput.IsInputValid = false;
                }
                else
                {
                    TemperatureValueInput.IsInputValid = true;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {
                TemperatureValueInput.IsInputValid = false;
            }
        }

        /// <summary>
        /// A null or empty typed name falls back to the suggested name, so the saved recipe gets
        /// the name shown as the suggestion.
        /// </summary>
        private BasicTeaRecipeInputModel GetRecipeInput()
        {
            var name = RecipeNameInput.Name;

            if (string.IsNullOrEmpty(name))
            {
                name = RecipeNameInput.DefaultName;
            }

            var volume = GetVolumeInput();
            var temperature = GetTemperatureInput();


            return new BasicTeaRecipeInputModel(name, mRecipeType, mRecipeCategory, volume, temperature);
        }

        /// <summary>
        /// Returns the volume in grams as a whole number, converting first when the unze unit is
        /// selected. Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5
        /// becomes 14.
        /// </summary>
        private int GetVolumeInput()
        {
            var volume = Convert.ToDouble(VolumeValueInput.Value);
            if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            {
                volume = UnitValueConverter.ConvertVolumeValue(volume, VolumeUnits.gram);
            }
            return (int)Math.Round(volume, 0);
        }
        /// <summary>
        /// Returns whole degrees Celsius, converting from Fahrenheit when that unit is selected.
        /// Rounding follows the same to-even rule as GetVolumeInput.
        /// </summary>
        private int GetTemperatureInput()
        {
            var temperature = Convert.ToDouble(TemperatureValueInput.Value);
            if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.fahrenheit)
            {
                temperature = UnitValueConverter.ConvertTemperatueValue(temperature, TemperatureUnits.celcius);
            }
            return (int)Math.Round(temperature, 0);
        }

        /// <summary>
        /// Recomputes the suggested name from the displayed values in the current units. If either
        /// text fails to parse, the previous suggestion is kept.
        /// </summary>
        private void UpdateDefaultRecipeName()
        {
            try
            {
                var volume = Convert.ToDouble(VolumeValueInput.Value);
                var temperature = Convert.ToDouble(TemperatureValueInput.Value);
                RecipeNameInput.DefaultName = BasicTeaRecipeNameCreator.CreateName(mRecipeType, volume, temperature);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Path for the close button: hides the popup and raises Closed without saving.
        /// </summary>
        private void CloseButtonClicked()
        {
            Close();
            Closed();
        }
        #endregion //Methods
    }
}
