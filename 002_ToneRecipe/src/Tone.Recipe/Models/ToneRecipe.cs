/*
 * Abstract base for the fields every machine recipe shares: name, number and type stay settable,
 * while the volume in ml is fixed once the constructor stores it.
 */
namespace Tone.Recipe.Models
{
    public abstract class ToneRecipe
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public int VolumeInMl { get; private set; }
        public RecipeTypes RecipeType { get; set; }

        public ToneRecipe(string name, int number, int volumeInMl, RecipeTypes recipeType)
        {
            Name = name;
            Number = number;
            VolumeInMl = volumeInMl;
            RecipeType = recipeType;
        }
    }
}
