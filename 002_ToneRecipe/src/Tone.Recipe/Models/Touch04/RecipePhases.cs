/*
 * Touch04 data point phase labels, where none is 0 and so is the default value.
 */
namespace Tone.Recipe.Models.Touch04;

public enum RecipePhases
{
    none = 0,
    bloom = 1,
    turbulence = 2,
    development = 3,
    water = 4
}
