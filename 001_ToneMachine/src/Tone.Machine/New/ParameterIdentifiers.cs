/*
 * Numbers the machine parameters; ids 12 and 21 match the temperature control and program data
 * reads.
 */
namespace Tone.Machine.New.Parameters
{
    public enum ParameterIdentifiers
    {
        /// <summary>
        /// Members without a value count on from the previous one: LocationIdentifier is 3, and
        /// TemperatureCalibrationIdentifier2 is 26.
        /// </summary>
        FirmwareVersionIdentifier,
        NameIdentifier = 2,
        LocationIdentifier,
        SetIdentifier,
        SerialNumberIdentifier,
        BeverageTrackingIdentifier = 9,
        EfastCalibrationIdentifier1,
        TemperatureControlIdentfier = 12,
        TemperatureCalibrationIdentifier1,
        FlowCalibrationIdentifier1,
        DecalcifyTrackingIdentifier,
        BootloaderVersionIdentifier,
        LiveValueIdentifier = 21,
        FlowCalibrationIdentifier2 = 23,
        EfastCalibrationIdentifier2,
        BasketLockingIdentifier,
        TemperatureCalibrationIdentifier2
    }
}
