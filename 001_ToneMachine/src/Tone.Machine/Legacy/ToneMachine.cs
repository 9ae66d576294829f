using System.Runtime.CompilerServices;

namespace Tone.Machine.Legacy
{
    public enum ToneMachineTypes { Touch03, TouchE, TouchM };

    public enum AmountOfRecipesPerMachine
    {
        Touch03 = 4
    }
}
