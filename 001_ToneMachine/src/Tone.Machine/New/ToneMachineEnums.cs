/*
 * Names the machine models; MachineTypes uses explicit codes 3, 4 and 14, while ToneMachineTypes
 * counts 0 to 2 by position.
 */
using System.Runtime.CompilerServices;

namespace Tone.Machine.New
{
    public enum ToneMachineTypes
    {
        Touch03,
        TouchE,
        TouchM
    }

    public enum MachineTypes
    {
        Touch03 = 3,
        Touch04 = 4,
        TouchE = 14
    }

    public enum AmountOfRecipesPerMachine
    {
        Touch03 = 4,
        Touch04 = 4
    }
}
