/*
 * Carries a freestyle Touch04 request: name, type, category, ground coffee amount, total volume,
 * extra drip time and the ordered pulses.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Creation.Freestyle.Touch04
{
    public class FreestyleRecipeInputModel
    {
        public string Name { get; private set; }
        public RecipeTypes RecipeType { get; private set; }
        public string Category { get; private set; }
        public double GroundCoffee { get; private set; }
        /// <summary>
        /// Copied into the recipe as given; the validator checks the sum of the pulse volumes
        /// instead.
        /// </summary>
        public double TotalVolume { get; private set; }
        /// <summary>
        /// Checked against the drip-time limits, then added to the computed base drip time in the
        /// recipe.
        /// </summary>
        public int AdditionalDripTime { get; private set; }

        public FreestylePulseInputModel[] FreestylePulseInputs { get; private set; }

        public FreestyleRecipeInputModel(string name, RecipeTypes recipeType, string category, double groundCoffee, double totalVolume, int additionalDripTime, FreestylePulseInputModel[] freestylePulseInputs)
        {
            this.Name = name;
            this.RecipeType = recipeType;
            this.Category = category;
            this.GroundCoffee = groundCoffee;
            this.TotalVolume = totalVolume;
            this.AdditionalDripTime = additionalDripTime;
            this.FreestylePulseInputs = freestylePulseInputs;
        }
    }
}
