/*
 * Holds a location text and an address text under the fixed location identifier.
 */
namespace Tone.Machine.New.Parameters
{
    public class LocationParameter
    {
        /// <summary>
        /// Fixed for every instance, so it cannot be changed per object.
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.LocationIdentifier;
        public string Location { get; set; }
        public string Address { get; set; }

        #region Constructor

        public LocationParameter(string location, string address)
        {
            Location = location;
            Address = address;
        }
        #endregion
    }
}
