/*
 * Names two volume units, gram and unze; gram is value 0 and the default.
 */
namespace Tone.Recipe.Units;

public enum VolumeUnits
{
    gram,
    unze
}
