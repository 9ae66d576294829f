/*
 * Builds display names for basic tea recipes as a strength word, a volume and a temperature,
 * separated by spaces. The volume has '.' and ',' replaced by '_' and the current volume unit text
 * appended. The temperature is followed by the current temperature unit text from UnitManager.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Units;

namespace Tone.UI.MAUI.Services.Basic
{
    public class BasicTeaRecipeNameCreator
    {
        public static string CreateName(RecipeTypes recipeType, double volume, double temperature)
        {
            var recipeTypeDescriptor = GetRecipeTypeDescriptor(recipeType);
            var volumeDescriptor = volume.ToString().Replace(".", "_") + UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            volumeDescriptor = volumeDescriptor.ToString().Replace(",", "_");

            // The temperature keeps its decimal separator as ToString writes it, with no
            // underscore replacement.
            var temperatureDescriptor = temperature.ToString() + UnitConverter.ToString(UnitManager.Instance.TemperatureUnit);

            return $"{recipeTypeDescriptor} {volumeDescriptor} {temperatureDescriptor}";
        }

        private static string GetRecipeTypeDescriptor(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.teaMildBasic:
                    return "mild";
                case RecipeTypes.teaMediumBasic:
                    return "medium";
                case RecipeTypes.teaBoldBasic:
                    return "bold";
                default:
                    // Only the three basic tea types are accepted; any other type throws.
                    throw new NotImplementedException();
            }
        }
    }
}
