/*
 * Plain holder pairing a recipe name and type with a category string; the constructor copies its
 * three arguments as given and checks none of them.
 */
namespace Tone.Recipe.Models
{
    public class ToneRecipeInfo
    {
        public string Name { get; set; }
        public RecipeTypes RecipeType { get; set; }
        public string Category { get; set; }
        public ToneRecipeInfo(string name, RecipeTypes type, string category)
        {
            Name = name;
            RecipeType = type;
            Category = category;
        }
    }
}
