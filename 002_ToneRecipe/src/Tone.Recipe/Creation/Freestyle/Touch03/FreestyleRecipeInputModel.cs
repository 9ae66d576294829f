/*
 * Carries a freestyle Touch03 request: name, type, category, target volume, beverage type and the
 * ordered pulses that become data points.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Creation.Freestyle.Touch03
{
    public class FreestyleRecipeInputModel
    {
        public string Name { get; private set; }
        public RecipeTypes RecipeType { get; private set; }
        public string Category { get; private set; }
        /// <summary>
        /// Only copied into the recipe; the validator checks the sum of the pulse volumes instead.
        /// </summary>
        public double TargetVolume { get; private set; }
        public BeverageTypes BeverageType { get; private set; }

        /// <summary>
        /// Pulses become data points in array order.
        /// </summary>
        public FreestylePulseInputModel[] FreestylePulseInputs { get; private set; }

        public FreestyleRecipeInputModel(string name, RecipeTypes recipeType, string category, double targetVolume, BeverageTypes beverageType, FreestylePulseInputModel[] freestylePulseInputs)
        {
            Name = name;
            RecipeType = recipeType;
            Category = category;
            TargetVolume = targetVolume;
            BeverageType = beverageType;
            FreestylePulseInputs = freestylePulseInputs;
        }
    }
}
