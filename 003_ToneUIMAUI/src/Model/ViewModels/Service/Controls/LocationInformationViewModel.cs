/*
 * Holds three text fields: name, location and address. Each actual change is reported twice, once
 * through the usual property-changed notification and once through the InfosChanged callback, so a
 * single listener can react to any edit without subscribing to each property.
 */
using System;
using System.Dynamic;

namespace Tone.UI.MAUI.ViewModels.Service.Controls
{
    public class LocationInformationViewModel : BaseViewModel
    {
        #region Properties

        private string mName;
        public string Name
        {
            get => mName;
            set
            {
                if (string.Equals(mName, value, StringComparison.Ordinal))
                {
                    return;
                }
                mName = value;
                OnPropertyChanged("Name");
                InfosChanged();
            }
        }

        private string mLocation;
        public string Location
        {
            get => mLocation;
            set
            {
                if (string.Equals(mLocation, value, StringComparison.Ordinal))
                {
                    return;
                }
                mLocation = value;
                OnPropertyChanged("Location");
                InfosChanged();
            }
        }

        private string mAddress;
        public string Address
        {
            get => mAddress;
            set
            {
                if (string.Equals(mAddress, value, StringComparison.Ordinal))
                {
                    return;
                }
                mAddress = value;
                OnPropertyChanged("Address");
                InfosChanged();
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// A public delegate field that starts as a no-op, so the setters can call it when nobody
        /// listens. Assigning to it replaces any earlier listener instead of adding another.
        /// </summary>
        public Action InfosChanged = () => { };

        #endregion Events

        #region Constructors

        public LocationInformationViewModel()
        {

        }

        #endregion Constructors

        /// <summary>
        /// Sets the three values one after another, so InfosChanged fires once for each value that
        /// differs, from zero to three times. For example, changing only the address fires it once.
        /// </summary>
        public void Update(string name, string location, string address)
        {
            Name = name;
            Location = location;
            Address = address;
        }


    }
}
