/*
 * Holds the editable fields of a freestyle brew popup: a volume input, a brew time kept to one
 * decimal, a recipe name and a beverage type selector that starts on tea. The constructor seeds
 * the volume and time from its arguments.
 */
using System;
using Tone.Recipe.Models;

namespace Tone.UI.MAUI
{
    public class FreestyleBrewInputViewModel : BaseViewModel
    {
        #region Fields

        private VolumeValueInputViewModel mVolume;
        double mTime;
        private string mRecipeNameInput = "";
        private BeverageTypeSelectorViewModel mBeverageTypeSelector;
        #endregion //Fields

        #region Properties

        public VolumeValueInputViewModel Volume
        {
            get => mVolume;
            set
            {
                if (Equals(mVolume, value))
                {
                    return;
                }

                mVolume = value;
                OnPropertyChanged();
            }
        }

        public double Time
        {
            get => mTime;
            set
            {
                // This check compares the raw incoming value with the rounded stored one. So
                // setting 2.54 while 2.5 is stored still stores 2.5 and raises a change
                // notification.
                if (mTime == value)
                {
                    return;
                }

                // Rounding to one decimal uses banker's rounding by default, so 2.25 is stored as
                // 2.2.
                mTime = Math.Round(value, 1);
                OnPropertyChanged();
            }
        }

        public string RecipeNameInput
        {
            get => mRecipeNameInput;
            set
            {
                if (string.Equals(mRecipeNameInput, value, StringComparison.Ordinal))
                {
                    return;
                }

                mRecipeNameInput = value;
                OnPropertyChanged();
            }
        }

        public BeverageTypeSelectorViewModel BeverageTypeSelector
        {
            get => mBeverageTypeSelector;
            set
            {
                if (Equals(mBeverageTypeSelector, value))
                {
                    return;
                }

                mBeverageTypeSelector = value;
                OnPropertyChanged();
            }
        }
        #endregion //Properties

        public FreestyleBrewInputViewModel(double volume, double time)
        {
            Volume = new VolumeValueInputViewModel(volume);
            Time = time;
            BeverageTypeSelector = new BeverageTypeSelectorViewModel(BeverageTypes.tea);
        }
    }
}
