using Tone.Recipe.Models;

namespace Tone.Recipe.Creation.Basic.Touch04.Tea
{
    /// <summary>
    /// Values are stored as given, with no range checks. Only FileName is validated, later in
    /// BasicRecipeCreator.CreateRecipe.
    /// </summary>
    public class BasicTeaRecipeInputModel
    {
        /// <summary>
        /// Name of the file
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// It must be teaMildBasic, teaMediumBasic or teaBoldBasic. Any other value throws when the
        /// creator is chosen.
        /// </summary>
        public RecipeTypes RecipeType { get; private set; }

        /// <summary>
        /// Category of the recipe
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Volume in ml
        /// </summary>
        public double Volume { get; private set; }

        /// <summary>
        /// Temperature in C
        /// </summary>
        public double Temperature { get; private set; }

        public BasicTeaRecipeInputModel(
            string fileName,
            RecipeTypes recipeType,
            string category,
            double volume,
            double temperature)
        {
            this.FileName = fileName;
            this.RecipeType = recipeType;
            this.Category = category;
            this.Volume = volume;
            this.Temperature = temperature;
        }
    }
}
