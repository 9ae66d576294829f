/*
 * Holds the machine parameters shown on the service screen as ready-made text. Both UpdateValues
 * overloads format their numbers and hand eleven strings to Show. ClearValues hands Show eleven
 * empty strings. Show stores every value and then raises a change for each property, plus
 * VolumeUnit. A view bound here therefore redraws all fields together, and the unit label also
 * refreshes after the user switches units.
 */
using Tone.Recipe.Units;

namespace Tone.UI.MAUI.ViewModels.Service.Controls
{
    /// <summary>
    /// The parameters read from the selected machine, as text; volumes in the chosen volume unit.
    /// </summary>
    public class ParameterViewModel : BaseViewModel
    {
        #region Properties

        public string SerialNumber { get; private set; }
        public string MacAddress { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string BootloaderVersion { get; private set; }
        public string TotalVolumeCounter { get; private set; }
        public string DrinkCounter { get; private set; }
        public string EFastCalibration { get; private set; }
        public string IpAddress { get; private set; }
        public string NumberOfDecalcifyCylces { get; private set; }
        public string VolumeSinceDecalcify { get; private set; }
        public string VolumeBetweenCalcify { get; private set; }
        /// <summary>
        /// Computed each time it is read from the shared UnitManager. It stores nothing, so Show
        /// raises its change by hand.
        /// </summary>
        public string VolumeUnit => UnitConverter.ToString(UnitManager.Instance.VolumeUnit);

        #endregion Properties

        /// <summary>
        /// Blanks every field at once, for example when no machine is selected. The volume unit
        /// label stays, since it is not a stored value.
        /// </summary>
        public void ClearValues()
        {
            Show("", "", "", "", "", "", "", "", "", "", "");
        }

        /// <summary>
        /// The overload for machines that report a single calibration value. That value is shown
        /// with the default double formatting.
        /// </summary>
        public void UpdateValues(string serialNumber, string macAddress, string firmwareVersion, string bootloaderVersion, double totalVolumeInMl,
            int drinkCounter, double eFastCalibration, string ipAddress, int decalcifyCount, double volumeSinceDecalcify, double volumeBetweenDecalcify)
        {
            Show(serialNumber, macAddress, firmwareVersion, bootloaderVersion, ToVolume(totalVolumeInMl), drinkCounter.ToString(), eFastCalibration.ToString(),
                ipAddress, decalcifyCount.ToString(), ToVolume(volumeSinceDecalcify), ToVolume(volumeBetweenDecalcify));
        }

        /// <summary>
        /// The overload for machines that report two calibration values. They are joined as "first
        /// / second", so 1.02 and 0.98 show as "1.02 / 0.98".
        /// </summary>
        public void UpdateValues(string serialNumber, string macAddress, string firmwareVersion, string bootloaderVersion, double totalVolumeInMl,
            int drinkCounter, double eFastCalibration1, double eFastCalibration2, string ipAddress, int decalcifyCount, double volumeSinceDecalcify, double volumeBetweenDecalcify)
        {
            Show(serialNumber, macAddress, firmwareVersion, bootloaderVersion, ToVolume(totalVolumeInMl), drinkCounter.ToString(), $"{eFastCalibration1} / {eFastCalibration2}",
                ipAddress, decalcifyCount.ToString(), ToVolume(volumeSinceDecalcify), ToVolume(volumeBetweenDecalcify));
        }

        /// <summary>
        /// Formats a millilitre value in the current unit. For unze it converts the value and uses
        /// the default double text. Otherwise it rounds to whole millilitres, so 1234.6 shows as
        /// "1235". Both branches use the current culture.
        /// </summary>
        private static string ToVolume(double volumeInMl)
        {
            return UnitManager.Instance.VolumeUnit == VolumeUnits.unze ? UnitValueConverter.ConvertVolumeValue(volumeInMl, VolumeUnits.unze).ToString() : volumeInMl.ToString("0");
        }

        /// <summary>
        /// The arguments follow the property order: any new field needs a parameter here, an
        /// assignment and a name in the list below.
        /// </summary>
        private void Show(string serialNumber, string macAddress, string firmwareVersion, string bootloaderVersion, string totalVolumeCounter, string drinkCounter,
            string eFastCalibration, string ipAddress, string numberOfDecalcifyCylces, string volumeSinceDecalcify, string volumeBetweenCalcify)
        {
            SerialNumber = serialNumber;
            MacAddress = macAddress;
            FirmwareVersion = firmwareVersion;
            BootloaderVersion = bootloaderVersion;
            TotalVolumeCounter = totalVolumeCounter;
            DrinkCounter = drinkCounter;
            EFastCalibration = eFastCalibration;
            IpAddress = ipAddress;
            NumberOfDecalcifyCylces = numberOfDecalcifyCylces;
            VolumeSinceDecalcify = volumeSinceDecalcify;
            VolumeBetweenCalcify = volumeBetweenCalcify;
            // VolumeUnit is in this list because the three volume fields change text when the unit
            // changes.
            foreach (var name in new[] { nameof(SerialNumber), nameof(MacAddress), nameof(FirmwareVersion), nameof(BootloaderVersion), nameof(TotalVolumeCounter), nameof(DrinkCounter),
                nameof(EFastCalibration), nameof(IpAddress), nameof(NumberOfDecalcifyCylces), nameof(VolumeSinceDecalcify), nameof(VolumeBetweenCalcify), nameof(VolumeUnit) })
            {
                OnPropertyChanged(name);
            }
        }
    }
}
