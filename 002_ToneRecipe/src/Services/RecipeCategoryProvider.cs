/*
 * Lists the seven basic recipe categories, four coffee strengths followed by three tea strengths.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Services
{
    public class RecipeCategoryProvider
    {
        /// <summary>
        /// A new array is built on every access, so a caller that changes its copy does not affect
        /// later reads.
        /// </summary>
        public static RecipeTypes[] BasicRecipeCategories =>
            new RecipeTypes[]
                {
                    RecipeTypes.coffeeMildBasic,
                    RecipeTypes.coffeeMediumBasic,
                    RecipeTypes.coffeeBoldBasic,
                    RecipeTypes.coffeeXtraBoldBasic,
                    RecipeTypes.teaMildBasic,
                    RecipeTypes.teaMediumBasic,
                    RecipeTypes.teaBoldBasic
                };
    }
}
