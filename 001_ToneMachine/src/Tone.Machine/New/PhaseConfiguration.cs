/*
 * Lists the phase wiring options, with unknown fixed at 0 so that a default value maps to it.
 */
namespace Tone.Machine.New
{
    public enum PhaseConfiguration
    {
        unknown = 0,
        phaseNeutral,
        neutralPhase,
        phasePhase
    };
}
