/*
 * Enumerates machine models and numeric parameter identifiers, and Size gives expected payload
 * lengths for several identifiers under the same member names. AmountOfRecipesPerMachine.Touch03
 * is 4, which matches the Touch03 recipe cache.
 */
using System.Runtime.CompilerServices;

namespace Tone.Machine.Legacy
{
    public enum ToneMachineTypes { Touch03, TouchE, TouchM };

    public enum AmountOfRecipesPerMachine
    {
        Touch03 = 4
    }

    public enum MachineState { Success = 0 };

    public enum ComIdentifier
    {
        SoftwareVersion = 0,
        CommunicationVersion = 1,
        Name = 2,
        Location = 3,
        Set = 4,
        SerialNumber = 5,
        DrinkVolumeCounter = 9,
        EFastCalibrationValue = 10,
        FlowControlSetting = 11,
        TemperatureCorrection = 13,
        FlowCorrection = 14,
        Descaling = 15,
        BootloaderVersion = 16,
        BootloaderRequest = 17,
        PhaseConfiguration = 22
    }

    /// <summary>
    /// BootloaderRequest and PhaseConfiguration share the value 1, so converting 1 back to a name
    /// cannot tell them apart.
    /// </summary>
    public enum Size
    {
        BootloaderRequest = 1,
        PhaseConfiguration = 1,
        TemperatureCorrection = 2,
        FlowCorrection = 4,
        DrinkVolumeCounter = 8,
        Descaling = 12,
        FlowControlSetting = 22,
        EFastCalibrationValue = 45
    }
}
