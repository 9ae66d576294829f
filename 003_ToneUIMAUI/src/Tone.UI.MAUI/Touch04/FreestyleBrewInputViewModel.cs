/*
 * Holds the inputs for a freestyle brew, namely the ground-coffee dose, brew volume, extra drip
 * time and dilution volume, together with the figures derived from them: total volume, total time,
 * dilution percentage, coffee amount and a brew basket recommendation. Callers push brew volume,
 * dilution volume and recipe time in through the Update methods. Edits to the dose and drip-time
 * inputs arrive through their InputChanged handlers, which check the value manager's limits before
 * recomputing. Figures that depend on the dose are recomputed only while the dose is valid, so a
 * bad entry leaves the last ones in place, while an invalid drip time counts as zero in the total
 * time.
 */
using System;
using System.Runtime.CompilerServices;
using Tone.Recipe;
using Tone.Recipe.Services.Interfaces;
using Tone.Recipe.Values;
using Tone.Recipe.Values.Touch04;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.Touch04
{
    public class FreestyleBrewInputViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies the inclusive dose and drip-time limits used by the validators below.
        /// </summary>
        private AdvancedRecipeValueManager mValueManager;
        /// <summary>
        /// Last recipe time passed to UpdateTotalTime, kept so that a drip-time edit can recompute
        /// TotalTime without the caller supplying it again.
        /// </summary>
        private double mRecipeTime;
        public RecipeValueInputViewModel GroundCoffee
        {
            get => mGroundCoffee;
            set
            {
                if (Equals(mGroundCoffee, value)) return;
                mGroundCoffee = value;
                OnPropertyChanged();
            }
        }

        private RecipeValueInputViewModel mGroundCoffee;
        public VolumeValueInputViewModel BrewVolume
        {
            get => mBrewVolume;
            set
            {
                if (Equals(mBrewVolume, value)) return;
                mBrewVolume = value;
                OnPropertyChanged();
            }
        }

        private VolumeValueInputViewModel mBrewVolume;
        public RecipeValueInputViewModel DripTime
        {
            get => mDripTime;
            set
            {
                if (Equals(mDripTime, value)) return;
                mDripTime = value;
                OnPropertyChanged();
            }
        }

        private RecipeValueInputViewModel mDripTime;
        public VolumeValueInputViewModel DilutionVolume
        {
            get => mDilutionVolume;
            set
            {
                if (Equals(mDilutionVolume, value)) return;
                mDilutionVolume = value;
                OnPropertyChanged();
            }
        }

        private VolumeValueInputViewModel mDilutionVolume;
        public double DilutionPercent
        {
            get => mDilutionPercent;
            set
            {
                if (mDilutionPercent == value) return;
                mDilutionPercent = value;
                OnPropertyChanged();
            }
        }
        private double mDilutionPercent;

        public VolumeValueInputViewModel TotalVolume
        {
            get => mTotalVolume;
            set
            {
                if (Equals(mTotalVolume, value)) return;
                mTotalVolume = value;
                OnPropertyChanged();
            }
        }
        private VolumeValueInputViewModel mTotalVolume;

        public double TotalTime
        {
            get => mTotalTime;
            set
            {
                if (mTotalTime == value) return;
                mTotalTime = value;
                OnPropertyChanged();
            }
        }
        private double mTotalTime;

        public int CoffeeRecommendation
        {
            get => mCoffeeRecommendation;
            set
            {
                if (mCoffeeRecommendation == value) return;
                mCoffeeRecommendation = value;
                OnPropertyChanged();
            }
        }
        private int mCoffeeRecommendation;

        public string BrewBasketRecommendation
        {
            get => mBrewBasketRecommendation;
            set
            {
                if (string.Equals(mBrewBasketRecommendation, value, StringComparison.Ordinal)) return;
                mBrewBasketRecommendation = value;
                OnPropertyChanged();
            }
        }
        private string mBrewBasketRecommendation;

        public FreestyleBrewInputViewModel(AdvancedRecipeValueManagerBase valueManager, double brewVolume)
        {
            // The explicit cast throws InvalidCastException unless the caller passes an
            // AdvancedRecipeValueManager.
            mValueManager = (AdvancedRecipeValueManager) valueManager;
            // The dose starts at 56 with a two-character limit; GroundCoffeeChanged is attached
            // only after that default is assigned, and the constructor calls no update method, so
            // the dose-dependent figures are not computed here.
            GroundCoffee = new RecipeValueInputViewModel();
            GroundCoffee.Unit = "g/l";
            GroundCoffee.MaxLength = 2;
            GroundCoffee.Value = "56";
            GroundCoffee.InputChanged += GroundCoffeeChanged;
            BrewVolume = new VolumeValueInputViewModel(brewVolume);
            DripTime = new RecipeValueInputViewModel();
            DripTime.Unit = "s";
            DripTime.Value = "0";
            DripTime.InputChanged += ValidateDripTime;
            DilutionVolume = new VolumeValueInputViewModel(0);
            // Total volume starts equal to the brew volume because the dilution volume starts at
            // 0.
            TotalVolume = new VolumeValueInputViewModel(brewVolume);
        }

        /// <summary>
        /// Parses the dose text as it stands; Double.Parse throws on non-numeric text, so callers
        /// rely on the input holding a number.
        /// </summary>
        public double GetGroundCoffee()
        {
            return Double.Parse(GroundCoffee.Value);
        }

        /// <summary>
        /// Returns the drip-time entry parsed as an integer; Int32.Parse throws on text that is not
        /// a whole number.
        /// </summary>
        public int GetAdditionalDripTime()
        {
            return Int32.Parse(DripTime.Value);
        }

        /// <summary>
        /// Rounds to one decimal, then refreshes total volume, dilution percentage and coffee
        /// recommendation, since all three depend on the brew volume.
        /// </summary>
        public void UpdateBrewVolume(double brewVolume)
        {
            BrewVolume.Volume = Math.Round(brewVolume, 1);
            UpdateTotalVolume();
            UpdateDilutionPercent();
            UpdateRecommendation();
        }

        /// <summary>
        /// Dilution changes the total volume and the percentage but not the coffee amount, so the
        /// recommendation is not refreshed here.
        /// </summary>
        public void UpdateDilutionVolume(double dilutionVolume)
        {
            DilutionVolume.Volume = Math.Round(dilutionVolume, 1);
            UpdateTotalVolume();
            UpdateDilutionPercent();
        }

        /// <summary>
        /// Stores the recipe time for later drip-time edits and recomputes TotalTime now.
        /// </summary>
        public void UpdateTotalTime(double recipeTime)
        {
            mRecipeTime = recipeTime;
            UpdateTotalTime();
        }

        /// <summary>
        /// Runs on each dose edit; the text must be positive numeric and inside the manager's
        /// inclusive dose range to count as valid.
        /// </summary>
        private void GroundCoffeeChanged()
        {
            // Validate input
            if (NumericInputValidator.IsPositivNumeric(GroundCoffee.Value))
            {
                if (IsGroundCoffeeValid(Double.Parse(GroundCoffee.Value)))
                {
                    GroundCoffee.IsInputValid = true;
                    // Dilution percent depends on the dose through the basket volume, so it is
                    // refreshed only when the new dose is usable.
                    UpdateDilutionPercent();
                }
                else
                {
                    GroundCoffee.IsInputValid = false;
                }
            }
            else
            {
                GroundCoffee.IsInputValid = false;
            }
            // Called on every path; UpdateRecommendation itself does nothing while the dose is
            // invalid, so the previous recommendation stays in place.
            UpdateRecommendation();
        }

        /// <summary>
        /// Inclusive on both ends, so a dose equal to MinGroundCoffee or MaxGroundCoffee passes.
        /// </summary>
        private bool IsGroundCoffeeValid(double groundCoffee)
        {
            if ((groundCoffee <= mValueManager.MaxGroundCoffee) &&
                (groundCoffee >= mValueManager.MinGroundCoffee))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the drip time valid only for positive numeric text within the inclusive drip-time
        /// range, then recomputes TotalTime either way so that an invalid entry drops out of the
        /// total.
        /// </summary>
        private void ValidateDripTime()
        {
            bool isValid = false;
            if (NumericInputValidator.IsPositivNumeric(DripTime.Value))
            {
                if (IsDripTimeValid(Double.Parse(DripTime.Value)))
                {
                    isValid = true;
                }
            }
            DripTime.IsInputValid = isValid;
            UpdateTotalTime();
        }

        private bool IsDripTimeValid(double dripTime)
        {
            bool isValid = false;
            if ((dripTime <= mValueManager.MaxDripTime) &&
                (dripTime >= mValueManager.MinDripTime))
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Dilution volume as a percentage of the basket volume; for example, dilution 300 against
        /// a basket volume of 1332 gives 300 / 1332 * 100 = 22.52, which is shown as 22.5.
        /// </summary>
        private void UpdateDilutionPercent()
        {
            if (GroundCoffee.IsInputValid)
            {
                DilutionPercent = Math.Round(DilutionVolume.Volume / CalculateBasketVolume() * 100, 1);
            }
        }

        /// <summary>
        /// For example, brew 1500 plus dilution 300 gives a total of 1800.
        /// </summary>
        private void UpdateTotalVolume()
        {
            TotalVolume.Volume = Math.Round(BrewVolume.Volume + DilutionVolume.Volume, 1);
        }

        /// <summary>
        /// An invalid drip-time entry counts as 0; with recipe time 240, a valid drip time of 30
        /// gives 270, while an invalid one gives 240.
        /// </summary>
        private void UpdateTotalTime()
        {
            double currentDripTime = 0;
            if (DripTime.IsInputValid)
            {
                currentDripTime = Double.Parse(DripTime.Value);
            }
            TotalTime = Math.Round(mRecipeTime + currentDripTime, 1);
        }

        /// <summary>
        /// Coffee amount is the brew volume divided by 1000 times the dose, rounded to a whole
        /// number; for example, 1500 / 1000 * 56 = 84.
        /// </summary>
        private void UpdateRecommendation()
        {
            if (GroundCoffee.IsInputValid)
            {
                double groundCoffee = Double.Parse(GroundCoffee.Value);
                CoffeeRecommendation = (int)Math.Round(BrewVolume.Volume / 1000 * groundCoffee);
                UpdateBrewBasketRecommendation();
            }
        }

        /// <summary>
        /// Resolves the recommendation service on each call and stores its answer for the current
        /// coffee amount as text.
        /// </summary>
        private void UpdateBrewBasketRecommendation()
        {
            BrewBasketRecommendation = IoC.Get<IBrewBasketRecommendationService>().GetBrewBasketRecommendation(CoffeeRecommendation).ToString();
        }

        /// <summary>
        /// Brew volume minus twice the coffee amount derived from it; for example, 1500 - 2 * (1500
        /// / 1000 * 56) = 1500 - 168 = 1332. It serves only as the divisor for the dilution
        /// percentage.
        /// </summary>
        private double CalculateBasketVolume()
        {
            return BrewVolume.Volume - 2 * (BrewVolume.Volume / 1000.0 * GetGroundCoffee());
        }
    }
}
