/*
 * Drives a tea recipe creation dialog. Open loads the default volume and temperature from the
 * value manager in the user's current units. The plus and minus buttons step those values within
 * the manager's limits, and typed input is range-checked as it changes, with each accepted change
 * regenerating a suggested name. Saving validates both fields and converts them to gram and
 * celcius integers where the current unit is unze or fahrenheit. It then builds a Touch04Recipe
 * through the recipe creator and stores it through the file manager, asking before it overwrites a
 * name already in use. Open must run before saving, since it supplies the recipe type and
 * category.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Tone.Recipe.Creation.Basic.Touch04.Tea;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Units;
using Tone.Recipe.Values;
using Tone.Recipe.Values.Touch04;
using Tone.UI.MAUI.Services.Basic;
using Tone.Recipe.Creation.Basic.Touch04;
using Tone.Recipe.Models.Touch04;

namespace Tone.UI.MAUI.Touch04
{
    public class BasicTeaRecipeCreationViewModel : BaseViewModel
    {
        #region fields

        /// <summary>
        /// White at 75 percent alpha, since this Color constructor takes red, green, blue and alpha
        /// as floats from 0 to 1.
        /// </summary>
        private Color semiTransparentBackground = new Color(1, 1, 1, 0.75f);
        private bool isOpen;
        private ClickButtonViewModel volumeIncreaseButton;
        private ValueInputViewModel volumeValueInput;
        private ClickButtonViewModel volumeDecreaseButton;
        private ClickButtonViewModel temperatureIncreaseButton;
        private ValueInputViewModel temperatureValueInput;
        private ClickButtonViewModel temperatureDecreaseButton;
        private RecipeNameInputViewModel recipeNameInput;
        private ClickButtonViewModel saveButton;
        private ClickButtonViewModel closeButton;
        private bool isError;
        private string errorMessage;

        /// <summary>
        /// Type and category are only set by Open and are read when building the suggested name and
        /// the input model, so they hold the values of the most recent Open.
        /// </summary>
        private RecipeTypes mRecipeType;
        private string mRecipeCategory;
        private BasicRecipeValueManager mValueManager;
        private BasicRecipeCreator mRecipeCreator;
        private BasicRecipeFileManager mFileManager;

        #endregion

        #region properties

        /// <summary>
        /// Each setter below skips the assignment and the PropertyChanged notification when the new
        /// value equals the stored one, so assigning the same object or text again raises no UI
        /// update.
        /// </summary>
        public Color SemiTransparentBackground
        {
            get { return semiTransparentBackground; }
            set
            {
                if (object.Equals(semiTransparentBackground, value)) return;
                semiTransparentBackground = value;
                OnPropertyChanged();
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value) return;
                isOpen = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel VolumeIncreaseButton
        {
            get { return volumeIncreaseButton; }
            set
            {
                if (object.Equals(volumeIncreaseButton, value)) return;
                volumeIncreaseButton = value;
                OnPropertyChanged();
            }
        }

        public ValueInputViewModel VolumeValueInput
        {
            get { return volumeValueInput; }
            set
            {
                if (object.Equals(volumeValueInput, value)) return;
                volumeValueInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel VolumeDecreaseButton
        {
            get { return volumeDecreaseButton; }
            set
            {
                if (object.Equals(volumeDecreaseButton, value)) return;
                volumeDecreaseButton = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel TemperatureIncreaseButton
        {
            get { return temperatureIncreaseButton; }
            set
            {
                if (object.Equals(temperatureIncreaseButton, value)) return;
                temperatureIncreaseButton = value;
                OnPropertyChanged();
            }
        }

        public ValueInputViewModel TemperatureValueInput
        {
            get { return temperatureValueInput; }
            set
            {
                if (object.Equals(temperatureValueInput, value)) return;
                temperatureValueInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel TemperatureDecreaseButton
        {
            get { return temperatureDecreaseButton; }
            set
            {
                if (object.Equals(temperatureDecreaseButton, value)) return;
                temperatureDecreaseButton = value;
                OnPropertyChanged();
            }
        }

        public RecipeNameInputViewModel RecipeNameInput
        {
            get { return recipeNameInput; }
            set
            {
                if (object.Equals(recipeNameInput, value)) return;
                recipeNameInput = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel SaveButton
        {
            get { return saveButton; }
            set
            {
                if (object.Equals(saveButton, value)) return;
                saveButton = value;
                OnPropertyChanged();
            }
        }

        public ClickButtonViewModel CloseButton
        {
            get { return closeButton; }
            set
            {
                if (object.Equals(closeButton, value)) return;
                closeButton = value;
                OnPropertyChanged();
            }
        }

        public bool IsError
        {
            get { return isError; }
            set
            {
                if (isError == value) return;
                isError = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                if (string.Equals(errorMessage, value, StringComparison.Ordinal)) return;
                errorMessage = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region events

        public event Action Closed;
        /// <summary>
        /// The empty default handler lets TrySaveRecipe invoke Created directly even when nothing
        /// has subscribed.
        /// </summary>
        public event Action<ToneRecipeInfo> Created = (recipeModel) => { };

        #endregion

        #region constructor

        /// <summary>
        /// The value manager is cast to BasicRecipeValueManager, so passing any other
        /// BasicRecipeValueManagerBase subtype throws InvalidCastException here. Each child view
        /// model is created once and wired to the private handlers; Open later refreshes their
        /// values rather than recreating them.
        /// </summary>
        public BasicTeaRecipeCreationViewModel(BasicRecipeFileManager fileManager, BasicRecipeCreator recipeCreator, BasicRecipeValueManagerBase valueManager)
        {
            this.mFileManager = fileManager;
            this.mRecipeCreator = recipeCreator;
            this.mValueManager = (BasicRecipeValueManager)valueManager;

            this.VolumeIncreaseButton = new ClickButtonViewModel("+");
            this.VolumeIncreaseButton.Clicked += IncreaseVolume;

            this.VolumeValueInput = new ValueInputViewModel("Volume", "");
            this.VolumeValueInput.InputChanged += ValidateVolumeInput;
            // This initial unit text is replaced on every Open by the unit from UnitManager.
            this.VolumeValueInput.Unit = UnitConverter.ToString(VolumeUnits.unze);

            this.VolumeDecreaseButton = new ClickButtonViewModel("-");
            this.VolumeDecreaseButton.Clicked += DecreaseVolume;

            this.TemperatureIncreaseButton = new ClickButtonViewModel("+");
            this.TemperatureIncreaseButton.Clicked += IncreaseTemperature;

            this.TemperatureValueInput = new ValueInputViewModel("Temperature", "");
            this.TemperatureValueInput.InputChanged += ValidateTemperatureInput;
            this.TemperatureValueInput.MaxLength = 3;

            this.TemperatureDecreaseButton = new ClickButtonViewModel("-");
            this.TemperatureDecreaseButton.Clicked += DecreaseTemperature;

            // The typed name starts empty; its DefaultName is filled by UpdateDefaultRecipeName
            // and used whenever the user leaves Name empty.
            this.RecipeNameInput = new RecipeNameInputViewModel("Create a name for your \ntea recipe");

            this.SaveButton = new ClickButtonViewModel("save");
            this.SaveButton.Clicked += SaveRecipeAsync;

            this.CloseButton = new ClickButtonViewModel("X");
            this.CloseButton.Clicked += CloseButtonClicked;
        }

        #endregion

        #region public methods

        public void Close()
        {
            this.IsOpen = false;
        }

        /// <summary>
        /// Resets the dialog on each opening. It clears the error, records type and category,
        /// reloads both values from the manager defaults in the current units and marks them valid.
        /// It also clears the typed name so the suggested one applies until the user types another.
        /// </summary>
        public void Open(RecipeTypes recipeType, string recipeCategory)
        {
            this.IsOpen = true;
            this.IsError = false;
            this.mRecipeType = recipeType;
            this.mRecipeCategory = recipeCategory;

            this.VolumeValueInput.Value = this.mValueManager.DefaultVolume.ToString();
            this.VolumeValueInput.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            this.VolumeValueInput.IsInputValid = true;
            this.TemperatureValueInput.Value = this.mValueManager.DefaulteTemperature.ToString();
            this.TemperatureValueInput.Unit = UnitConverter.ToString(UnitManager.Instance.TemperatureUnit);
            this.TemperatureValueInput.IsInputValid = true;

            this.RecipeNameInput.Name = String.Empty;
            // Runs after both values are set so the suggested name matches the defaults just
            // loaded.
            UpdateDefaultRecipeName();
        }

        #endregion

        #region private methods

        private void IncreaseVolume()
        {
            try
            {
                string volumeText = this.VolumeValueInput.Value;
                double volume = Convert.ToDouble(volumeText);
                volume += this.mValueManager.VolumeSteps;

                if (volume <= this.mValueManager.MaxVolume)
                {
                    volumeText = volume.ToString();
                    this.VolumeValueInput.Value = volumeText;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Mirror of IncreaseVolume: subtracts VolumeSteps and applies the result only when it is
        /// at or above MinVolume.
        /// </summary>
        private void DecreaseVolume()
        {
            try
            {
                string volumeText = this.VolumeValueInput.Value;
                double volume = Convert.ToDouble(volumeText);
                volume -= this.mValueManager.VolumeSteps;

                if (volume >= this.mValueManager.MinVolume)
                {
                    volumeText = volume.ToString();
                    this.VolumeValueInput.Value = volumeText;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same stepping rule for temperature, bounded above by MaxTemperature; parse failures
        /// leave the field unchanged.
        /// </summary>
        private void IncreaseTemperature()
        {
            try
            {
                string temperatureText = this.TemperatureValueInput.Value;
                double temperature = Convert.ToDouble(temperatureText);
                temperature += this.mValueManager.TemperatureSteps;

                if (temperature <= this.mValueManager.MaxTemperature)
                {
                    temperatureText = temperature.ToString();
                    this.TemperatureValueInput.Value = temperatureText;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Subtracts TemperatureSteps and applies the result only if it stays at or above
        /// MinTemperature.
        /// </summary>
        private void DecreaseTemperature()
        {
            try
            {
                string temperatureText = this.TemperatureValueInput.Value;
                double temperature = Convert.ToDouble(temperatureText);
                temperature -= this.mValueManager.TemperatureSteps;

                if (temperature >= this.mValueManager.MinTemperature)
                {
                    temperatureText = temperature.ToString();
                    this.TemperatureValueInput.Value = temperatureText;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// async void because it serves as a click handler and awaits the overwrite prompt. On
        /// success the dialog closes and Closed is raised; a validation or storage exception lands
        /// in the general catch and is shown through IsError and ErrorMessage while the dialog
        /// stays open.
        /// </summary>
        private async void SaveRecipeAsync()
        {
            try
            {
                // Cleared first so an error from an earlier attempt does not linger after a
                // successful retry.
                IsError = false;
                ValidateInput();
                TrySaveRecipe();
                Close();
                Closed();
            }
            catch (NameAlreadyUsedException e)
            {
                // Confirming runs OverwriteRecipe; cancelling leaves the dialog open with no error
                // shown, so the user can choose another name.
                if (await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel"))
                {
                    try
                    {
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
            catch(Exception e)
            {
                IsError = true;
                ErrorMessage = e.Message;
            }

        }

        /// <summary>
        /// Created is raised only after StoreRecipe returns, so subscribers never hear of a recipe
        /// whose store call threw.
        /// </summary>
        private void TrySaveRecipe()
        {
            BasicTeaRecipeInputModel input = GetRecipeInput();
            ToneRecipeInfo mToneRecipeInfo = new ToneRecipeInfo(input.FileName, input.RecipeType, input.Category);
            Touch04Recipe recipe = this.mRecipeCreator.CreateRecipe(input);
            this.mFileManager.StoreRecipe(mToneRecipeInfo, recipe);
            Created(mToneRecipeInfo);
        }

        /// <summary>
        /// The recipe is built before RemoveRecipe runs, so an exception from CreateRecipe leaves
        /// the stored recipe in place.
        /// </summary>
        private void OverwriteRecipe()
        {
            BasicTeaRecipeInputModel input = GetRecipeInput();
            ToneRecipeInfo mToneRecipeInfo = new ToneRecipeInfo(input.FileName, input.RecipeType, input.Category);
            Touch04Recipe recipe = this.mRecipeCreator.CreateRecipe(input);
            this.mFileManager.RemoveRecipe(mToneRecipeInfo);
            this.mFileManager.StoreRecipe(mToneRecipeInfo, recipe);
        }

        /// <summary>
        /// Both validators rerun here so IsInputValid reflects the current text even if no
        /// InputChanged fired since Open. Volume is checked first, so when both are invalid only
        /// the volume message appears.
        /// </summary>
        private void ValidateInput()
        {
            ValidateVolumeInput();
            ValidateTemperatureInput();

            if (!this.VolumeValueInput.IsInputValid)
            {
                // A plain Exception, caught by the general handler in SaveRecipeAsync, which shows
                // this text as ErrorMessage.
                throw new Exception("Volume input is invalid");
            }

            if (!this.TemperatureValueInput.IsInputValid)
            {
                throw new Exception("Temperature input is invalid");
            }
        }

        /// <summary>
        /// Bounds are inclusive: a value equal to MinVolume or MaxVolume is valid. Only in-range
        /// input refreshes the suggested name, so the name follows the last accepted values;
        /// unparsable text is marked invalid through the catch.
        /// </summary>
        private void ValidateVolumeInput()
        {
            try
            {
                double volume = Convert.ToDouble(VolumeValueInput.Value);

                if(volume > this.mValueManager.MaxVolume || volume < this.mValueManager.MinVolume)
                {
                    this.VolumeValueInput.IsInputValid = false;
                }
                else
                {
                    this.VolumeValueInput.IsInputValid = true;
                    UpdateDefaultRecipeName();
                }
            }
            catch 
            {
                this.VolumeValueInput.IsInputValid = false;
            }
        }

        /// <summary>
        /// Same inclusive range check against MinTemperature and MaxTemperature, with unparsable
        /// text marked invalid.
        /// </summary>
        private void ValidateTemperatureInput()
        {
            try
            {
                double temperature = Convert.ToDouble(TemperatureValueInput.Value);

                if (temperature > this.mValueManager.MaxTemperature || temperature < this.mValueManager.MinTemperature)
                {
                    this.TemperatureValueInput.IsInputValid = false;
                }
                else
                {
                    this.TemperatureValueInput.IsInputValid = true;
                    UpdateDefaultRecipeName();
                }
            }
            catch
            {
                this.TemperatureValueInput.IsInputValid = false;
            }
        }

        /// <summary>
        /// An empty or null typed name falls back to the suggested DefaultName. Volume and
        /// temperature come back as integers in gram and celcius; the helpers throw on unparsable
        /// text, which ValidateInput has already turned into an error on the save path.
        /// </summary>
        private BasicTeaRecipeInputModel GetRecipeInput()
        {
            string name = this.RecipeNameInput.Name;

            if (String.IsNullOrEmpty(name))
            {
                name = this.RecipeNameInput.DefaultName;
            }

            int volume = GetVolumeInput();
            int temperature = GetTemperatureInput();

            BasicTeaRecipeInputModel ret = new BasicTeaRecipeInputModel(name, this.mRecipeType, this.mRecipeCategory, volume, temperature);

            return ret;
        }

        /// <summary>
        /// Only unze values are converted; any other unit passes through unchanged. Math.Round
        /// without a mode rounds halves to even, so 250.5 becomes 250 and 251.5 becomes 252 before
        /// the cast to int.
        /// </summary>
        private int GetVolumeInput()
        {
            double volume = Convert.ToDouble(VolumeValueInput.Value);

            if(UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            {
                volume = UnitValueConverter.ConvertVolumeValue(volume, VolumeUnits.gram);
            }  

            return (int)Math.Round(volume, 0);
        }

        /// <summary>
        /// Fahrenheit input is converted to celcius before rounding; other units pass through. The
        /// same half-to-even rounding applies, so 92.5 is stored as 92.
        /// </summary>
        private int GetTemperatureInput()
        {
            double temperature = Convert.ToDouble(TemperatureValueInput.Value);

            if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.fahrenheit)
            {
                temperature = UnitValueConverter.ConvertTemperatueValue(temperature, TemperatureUnits.celcius);
            }

            return (int)Math.Round(temperature, 0);
        }

        /// <summary>
        /// Uses the displayed values in their current units, not the converted integers. If either
        /// field fails to parse, the catch keeps the previous DefaultName.
        /// </summary>
        private void UpdateDefaultRecipeName()
        {
            try
            {
                double volume = Convert.ToDouble(VolumeValueInput.Value);
                double temperature = Convert.ToDouble(TemperatureValueInput.Value);

                this.RecipeNameInput.DefaultName = BasicTeaRecipeNameCreator.CreateName(this.mRecipeType, volume, temperature);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Hides the dialog before raising Closed, so handlers already see IsOpen as false.
        /// </summary>
        private void CloseButtonClicked()
        {
            Close();
            Closed();
        }

        #endregion
    }
}
