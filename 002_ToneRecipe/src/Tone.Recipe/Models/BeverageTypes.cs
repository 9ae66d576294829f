/*
 * Beverage kinds numbered from 1. No member is 0, so a default value matches no name.
 */
namespace Tone.Recipe.Models;

public enum BeverageTypes
{
    coffee = 1,
    tea = 2
}
