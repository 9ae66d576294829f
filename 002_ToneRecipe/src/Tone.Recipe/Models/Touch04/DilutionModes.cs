/*
 * Modes numbered 1 to 4 with none last; the Touch04 input uses them for both dilution and bypass.
 */
namespace Tone.Recipe.Models.Touch04;

public enum DilutionModes
{
    before = 1,
    during = 2,
    after = 3,
    none = 4
}
