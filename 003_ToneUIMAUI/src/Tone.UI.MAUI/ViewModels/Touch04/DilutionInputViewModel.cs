/*
 * Holds the optional dilution settings of a recipe: an on/off toggle, a switch between percent and
 * ml for the added water, and inputs for that water's volume and temperature. Percent values are
 * taken relative to a basket volume derived from the recipe volume and the coffee ground amount,
 * which the host keeps current through UpdateRecipeVolume and UpdateCoffeeGround. Valid volume
 * edits, unit switches and enabling refresh a text showing the volume in the other form and raise
 * DilutionVolumeChanged. Disabling raises it too, after which the volume and temperature getters
 * report 0.
 */
using System;
using Tone.Recipe.Units;
using Tone.Recipe.Values;
using Tone.Recipe.Values.Touch04;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.Touch04
{
    public class DilutionInputViewModel : BaseViewModel
    {
        #region fields
        private BasicRecipeValueManager mValueManager;
        /// <summary>
        /// Held in the display volume unit; CalculateBasketVolume converts it when that unit is
        /// unze.
        /// </summary>
        private double mRecipeVolume = 0.0;
        private double mCoffeeGround = 0.0;

        private TwoWayToggleButtonViewModel dilutionEnableButton;
        private TwoWayToggleButtonViewModel volumeUnitSelectionButton;
        private RecipeValueInputViewModel dilutionVolume;
        private string dilutionVolumeInfo = "";
        private RecipeValueInputViewModel dilutionTemperature;
        #endregion

        #region properties
        public TwoWayToggleButtonViewModel DilutionEnableButton
        {
            get { return this.dilutionEnableButton; }
            set 
            {
                if (object.Equals(dilutionEnableButton, value)) return;
                this.dilutionEnableButton = value;
                OnPropertyChanged();
            }
        }

        public TwoWayToggleButtonViewModel VolumeUnitSelectionButton
        {
            get { return this.volumeUnitSelectionButton; }
            set
            {
                if (object.Equals(volumeUnitSelectionButton, value)) return;
                this.volumeUnitSelectionButton = value;
                OnPropertyChanged();
            }
        }

        public RecipeValueInputViewModel DilutionVolume
        {
            get { return this.dilutionVolume; }
            set 
            {
                if (object.Equals(dilutionVolume, value)) return;
                this.dilutionVolume = value;
                OnPropertyChanged();
            }
        }

        public string DilutionVolumeInfo
        {
            get { return this.dilutionVolumeInfo; }
            set
            {
                if (string.Equals(dilutionVolumeInfo, value, StringComparison.Ordinal)) return;
                this.dilutionVolumeInfo = value;
                OnPropertyChanged();
            }
        }

        public RecipeValueInputViewModel DilutionTemperature
        {
            get { return this.dilutionTemperature; }
            set 
            {
                if (object.Equals(dilutionTemperature, value)) return;
                this.dilutionTemperature = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region events

        public event Action DilutionVolumeChanged = () => { };
        #endregion

        #region constructor
        /// <summary>
        /// The value manager is cast to BasicRecipeValueManager, so another subtype throws
        /// InvalidCastException. The starting values are written as text without validation, and
        /// the volume label starts at "%".
        /// </summary>
        public DilutionInputViewModel(BasicRecipeValueManagerBase valueManager, double recipeVolume, double coffeeGround, double dilutionVolume, double dilutionTemperature)
        {
            this.mValueManager = (BasicRecipeValueManager)valueManager;
            this.mRecipeVolume = recipeVolume;
            this.mCoffeeGround = coffeeGround;

            this.DilutionEnableButton = new TwoWayToggleButtonViewModel();
            this.DilutionEnableButton.LeftClicked += EnableDilution;
            this.DilutionEnableButton.RightClicked += DisableDilution;

            this.VolumeUnitSelectionButton = new TwoWayToggleButtonViewModel("%", "ml");
            // Switching units relabels the field and revalidates, because percent and ml have
            // separate allowed ranges and the same number can pass one and fail the other.
            this.VolumeUnitSelectionButton.LeftClicked += () => { this.DilutionVolume.Unit = this.VolumeUnitSelectionButton.LeftContent; ValidateDilutionVolume(); };
            this.VolumeUnitSelectionButton.RightClicked += () => { this.DilutionVolume.Unit = this.VolumeUnitSelectionButton.RightContent; ValidateDilutionVolume(); };

            this.DilutionVolume = new RecipeValueInputViewModel();
            this.DilutionVolume.Unit = "%";
            this.DilutionVolume.Value = dilutionVolume.ToString();
            this.DilutionVolume.InputChanged += ValidateDilutionVolume;

            this.DilutionTemperature = new RecipeValueInputViewModel();
            // The temperature label is fixed to °C and does not follow UnitManager.
            this.DilutionTemperature.Unit = "°C";
            this.DilutionTemperature.MaxLength = 3;
            this.DilutionTemperature.Value = dilutionTemperature.ToString();
            this.DilutionTemperature.InputChanged += ValidateDilutionTemperature;
        }

        #endregion

        #region public methods

        /// <summary>
        /// The info text is refreshed only while the volume text is valid, since
        /// UpdateDilutionVolumeInfo parses it with Double.Parse, which throws on bad text. No
        /// change event is raised here.
        /// </summary>
        public void UpdateRecipeVolume(double recipeVolume)
        {
            this.mRecipeVolume = recipeVolume;

            if (this.DilutionVolume.IsInputValid)
            {
                UpdateDilutionVolumeInfo();
            }
        }

        public void UpdateCoffeeGround(double coffeeGround)
        {
            this.mCoffeeGround = coffeeGround;

            if (this.DilutionVolume.IsInputValid)
            {
                UpdateDilutionVolumeInfo();
            }
        }

        /// <summary>
        /// Enabling raises DilutionVolumeChanged only when the volume text is valid; disabling
        /// always raises it because the effective volume then reads as 0 whatever the text holds.
        /// </summary>
        public void EnableDilution()
        {
            this.DilutionVolume.IsEnabled = true;
            this.DilutionTemperature.IsEnabled = true;

            if (this.DilutionVolume.IsInputValid)
            {
                UpdateDilutionVolumeInfo();
                DilutionVolumeChanged();
            }
        }

        public void DisableDilution()
        {
            this.DilutionVolume.IsEnabled = false;
            this.DilutionTemperature.IsEnabled = false;

            DilutionVolumeChanged();
        }

        public bool AreInputsValid()
        {
            return this.DilutionVolume.IsInputValid && this.DilutionTemperature.IsInputValid;
        }

        /// <summary>
        /// With 10 % and a basket volume of 440, this returns 440 / 100 * 10 = 44; in ml mode the
        /// typed value is returned directly. The result is not rounded, unlike the percent getter.
        /// </summary>
        public double GetDilutionVolumeInMl()
        {
            double volume;

            if (IsDilutionVolumeInMl())
            {
                volume = GetDilutionVolume();
            }
            else
            {
                volume = CalculateBasketVolume() / 100.0 * GetDilutionVolume();
            }

            return volume;
        }

        /// <summary>
        /// In ml mode the value is converted and rounded to one decimal: 45 ml of a 440 basket
        /// gives 10.227..., returned as 10.2. A basket volume of 0 gives Infinity or NaN, since
        /// this is double division.
        /// </summary>
        public double GetDilutionVolumeInPercent()
        {
            double volume;

            if (IsDilutionVolumeInMl())
            {
                volume = Math.Round(GetDilutionVolume() / CalculateBasketVolume() * 100, 1);
            }
            else
            {
                volume = GetDilutionVolume();
            }

            return volume;
        }

        /// <summary>
        /// The right side of the unit toggle carries "ml", so IsRight selects ml and any other
        /// state counts as percent.
        /// </summary>
        public bool IsDilutionVolumeInMl()
        {
            if(VolumeUnitSelectionButton.IsRight)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The right side of DilutionEnableButton is wired to DisableDilution, so IsRight yields 0.
        /// Otherwise the text is parsed with Double.Parse, which throws on unparsable text;
        /// AreInputsValid can be checked first.
        /// </summary>
        public double GetDilutionTemperature()
        {
            if(this.DilutionEnableButton.IsRight)
            {
                return 0.0;
            }
            else
            {
                return Double.Parse(DilutionTemperature.Value);
            }
        }
        #endregion

        #region private methods

        private double GetDilutionVolume()
        {
            if (this.DilutionEnableButton.IsRight)
            {
                return 0.0;
            }
            else
            {
                return Double.Parse(DilutionVolume.Value);
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so Double.Parse only runs on text the numeric validator
        /// accepted. Valid input refreshes the info text and raises DilutionVolumeChanged; invalid
        /// input only marks the field.
        /// </summary>
        private void ValidateDilutionVolume()
        {
            bool isInputValid = false;
            if (NumericInputValidator.IsPositivNumeric(this.DilutionVolume.Value) && IsDilutionVolumeValid(Double.Parse(this.DilutionVolume.Value)))
            {
                isInputValid = true;
                UpdateDilutionVolumeInfo();

                DilutionVolumeChanged();
            }

            this.DilutionVolume.IsInputValid = isInputValid;
        }

        private bool IsDilutionVolumeValid(double volume)
        {
            bool isValid = false;

            // IsLeft selects the percent range and any other state uses the ml range; both ranges
            // include their end values.
            if (VolumeUnitSelectionButton.IsLeft)
            {
                if (volume <= this.mValueManager.MaxAdditionalWaterVolumeInPercentage && volume >= this.mValueManager.MinAdditionalWaterVolumeInPercentage)
                {
                    isValid = true;
                }
            }
            else
            {
                if (volume <= this.mValueManager.MaxAdditionalWaterVolume && volume >= this.mValueManager.MinAdditionalWaterVolume)
                {
                    isValid = true;
                }

            }

            return isValid;
        }

        private void ValidateDilutionTemperature()
        {
            bool isInputValid = false;
            if (NumericInputValidator.IsPositivNumeric(this.DilutionTemperature.Value) && IsDilutionTemperatureValid(Double.Parse(this.DilutionTemperature.Value)))
            {
                isInputValid = true;
            }

            this.DilutionTemperature.IsInputValid = isInputValid;
        }

        private bool IsDilutionTemperatureValid(double temperature)
        {
            bool isValid = false;

            if (temperature <= this.mValueManager.MaxAdditionalWaterTemperature && temperature >= this.mValueManager.MinAdditionalWaterTemperature)
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Shows the volume in the form not being typed, to one decimal: in ml mode the percent of
        /// the basket, in percent mode the amount in the current volume unit. With a 440 basket, 44
        /// ml shows "10 %", and 10 % shows 44 followed by the unit text.
        /// </summary>
        private void UpdateDilutionVolumeInfo()
        {
            if (IsDilutionVolumeInMl())
            {
                DilutionVolumeInfo = $"{Math.Round(GetDilutionVolume() / CalculateBasketVolume() * 100, 1)} %";
            }
            else
            {
                DilutionVolumeInfo = $"{Math.Round(CalculateBasketVolume() / 100.0 * GetDilutionVolume(), 1)} {UnitConverter.ToString(UnitManager.Instance.VolumeUnit)}";
            }
        }

        /// <summary>
        /// Subtracts twice the coffee ground amount from the recipe volume, so 500 - 2 * 30 = 440.
        /// In unze the recipe volume is converted to gram first and the result converted back, so
        /// the subtraction always happens in gram while the result is in the display unit.
        /// </summary>
        private double CalculateBasketVolume()
        {
            double recipeVolume;

            if(UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            {
                recipeVolume = UnitValueConverter.ConvertVolumeValue(this.mRecipeVolume, VolumeUnits.gram);
            }
            else
            {
                recipeVolume = this.mRecipeVolume;
            }

            var brewBasketVolume = recipeVolume - 2 * this.mCoffeeGround;

            if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            {
                brewBasketVolume = UnitValueConverter.ConvertVolumeValue(brewBasketVolume, VolumeUnits.unze);
            }

            return brewBasketVolume;
        }
        #endregion


    }
}
