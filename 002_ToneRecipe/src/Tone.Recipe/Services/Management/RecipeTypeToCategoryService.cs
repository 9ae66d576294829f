/*
 * Maps each basic recipe type to its lowercase category text. These are the same strings
 * RecipeNameAndTypeService.GetTypeFromName accepts, so the two mappings must change together.
 * Advanced types have no category and throw.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Services.Touch03
{
    public class RecipeTypeToCategoryService
    {
        public static string GetCategory(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.coffeeMildBasic:
                    return "coffee mild";
                case RecipeTypes.coffeeMediumBasic:
                    return "coffee medium";
                case RecipeTypes.coffeeBoldBasic:
                    return "coffee bold";
                case RecipeTypes.coffeeXtraBoldBasic:
                    return "coffee xtrabold";
                case RecipeTypes.teaMildBasic:
                    return "tea mild";
                case RecipeTypes.teaMediumBasic:
                    return "tea medium";
                case RecipeTypes.teaBoldBasic:
                    return "tea bold";
                // Any other enum value also throws here, including integers cast to RecipeTypes
                // that match no member.
                default:
                    // coffeeAdvanced, teaAdvanced
                    throw new Exception("invalid recipe type passed");
            }
        }
    }
}
