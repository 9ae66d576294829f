/*
 * The four basic strengths, numbered 0 to 3 in order because no values are given.
 */
namespace Tone.Recipe.Creation.Basic.Models;

public enum BasicRecipeTypes
{
    mild,
    medium,
    bold,
    xtrabold
}
