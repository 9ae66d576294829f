using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;

namespace Tone.Machine.New
{
    /// <summary>
    /// Plain data holder for one machine. MachineIdentifier, MacAddress, BeverageCount and
    /// TotalBeverageVolumeInMl have private setters and are fixed after construction. Every other
    /// property can be changed by any caller.
    /// </summary>
    public class ToneMachineModel
    {
        #region PROPERTIES

        public string MachineIdentifier { get; private set; }

        /// <summary>
        /// Gets the machine's mac address.
        /// </summary>
        public string MacAddress { get; private set; }

        public string IpAddress { get; set; }

        /// <summary>
        /// Gets the machine's serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets the machine's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the machine's firmware version.
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets the machine's bootloader version.
        /// </summary>
        public string BootloaderVersion { get; set; }

        /// <summary>
        /// Gets the machine's location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets the machine's address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets the machine's set name.
        /// </summary>
        public string SetName { get; set; }

        /// <summary>
        /// Gets the machine's number of brews.
        /// </summary>
        public int BeverageCount { get; private set; }

        /// <summary>
        /// Gets the machine's total beverage volume in ml.
        /// </summary>
        public double TotalBeverageVolumeInMl { get; private set; }

        /// <summary>
        /// Gets the machine's last number or decalcifications.
        /// </summary>
        public int DecalcifyCount { get; set; }

        /// <summary>
        /// Gets the machine's volume since last decalcification.
        /// </summary>
        public double VolumeSinceDecalcify { get; set; }

        /// <summary>
        /// Gets the machine's volume between decalcifications.
        /// </summary>
        public double VolumeBetweenDecalcify { get; set; }

        /// <summary>
        /// Gets the machine's recipes.
        /// </summary>
        public ToneRecipe[] Recipes { get; set; }

        #endregion PROPERTIES

        /// <summary>
        /// Callers passing arguments by position must follow this parameter order, which differs
        /// from the assignment order below. For example, name comes before firmwareVersion.
        /// </summary>
        public ToneMachineModel(
            string machineIdentifier,
            string macAddress,
            string ipAddress,
            string serialNumber,
            string name,
            string firmwareVersion,
            string bootloaderVersion,
            string location,
            string address,
            string setName,
            int beverageCount,
            double totalBeverageVolumeInMl,
            int decalcifyCount,
            double volumeSinceDecalcify,
            double volumeBetweenDecalcify,
            ToneRecipe[] recipes)
        {
            MachineIdentifier = machineIdentifier;

            MacAddress = macAddress;

            IpAddress = ipAddress;

            SerialNumber = serialNumber;

            FirmwareVersion = firmwareVersion;

            BootloaderVersion = bootloaderVersion;

            Name = name;

            Location = location;

            Address = address;

            SetName = setName;

            BeverageCount = beverageCount;

            TotalBeverageVolumeInMl = totalBeverageVolumeInMl;

            DecalcifyCount = decalcifyCount;

            VolumeSinceDecalcify = volumeSinceDecalcify;

            VolumeBetweenDecalcify = volumeBetweenDecalcify;

            // The array reference is stored as passed. Later changes the caller makes to its
            // elements are visible through Recipes.
            Recipes = recipes;
            
        }
    }
}
