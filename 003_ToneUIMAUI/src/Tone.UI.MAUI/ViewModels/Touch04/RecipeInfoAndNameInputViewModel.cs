/*
 * A bindable holder for a recipe's typed name, its suggested default name, a description and three
 * display strings for total volume, coffee and brew basket, each raising PropertyChanged only when
 * its text actually changes.
 */
using System;

namespace Tone.UI.MAUI.Touch04
{
    public class RecipeInfoAndNameInputViewModel : BaseViewModel
    {
        #region fields

        /// <summary>
        /// Name, DefaultName and the three display strings start as empty strings, while
        /// description stays null until the constructor assigns it.
        /// </summary>
        private string name = "";
        private string description;
        private string defaultName = "";
        private string totalVolume = "";
        private string coffee = "";
        private string brewBasket = "";

        #endregion


        #region properties
        public string Name
        {
            get { return this.name; }
            set
            {
                // The ordinal comparison means only an exact text change notifies: "Tea" to "tea"
                // raises PropertyChanged, setting "Tea" again does not. Two nulls also count as
                // equal.
                if (string.Equals(name, value, StringComparison.Ordinal)) return;
                this.name = value;
                OnPropertyChanged();
            }
        }

        public string Description
        {
            get { return this.description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal)) return;
                this.description = value;
                OnPropertyChanged();
            }
        }

        public string DefaultName
        {
            get { return this.defaultName; }
            set
            {
                if (string.Equals(defaultName, value, StringComparison.Ordinal)) return;
                this.defaultName = value;
                OnPropertyChanged();
            }
        }

        public string TotalVolume
        {
            get { return this.totalVolume; }
            set
            {
                if (string.Equals(totalVolume, value, StringComparison.Ordinal)) return;
                this.totalVolume = value;
                OnPropertyChanged();
            }
        }

        public string Coffee
        {
            get { return this.coffee; }
            set
            {
                if (string.Equals(coffee, value, StringComparison.Ordinal)) return;
                this.coffee = value;
                OnPropertyChanged();
            }
        }

        public string BrewBasket
        {
            get { return this.brewBasket; }
            set
            {
                if (string.Equals(brewBasket, value, StringComparison.Ordinal)) return;
                this.brewBasket = value;
                OnPropertyChanged();
            }
        }


        #endregion

        #region constructor
        public RecipeInfoAndNameInputViewModel(string description)
        {
            // Assigned through the property, so a non-null description raises PropertyChanged
            // during construction.
            this.Description = description;
        }
        #endregion
    }
}
