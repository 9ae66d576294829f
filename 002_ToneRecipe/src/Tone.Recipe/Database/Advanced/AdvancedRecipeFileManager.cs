using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Models;

namespace Tone.Recipe.Database.Advanced
{
    /// <summary>
    /// Advanced recipes in user categories under the advanced recipe location, kept as FreestyleRecipeFileManger keeps freestyle recipes.
    /// </summary>
    public class AdvancedRecipeFileManger : FreestyleRecipeFileManger
    {
        public AdvancedRecipeFileManger(IRecipeFileLoader recipeLoader, IRecipeFileSaver recipeFileSaver, PathServiceBase pathService)
            : base(recipeLoader, recipeFileSaver, pathService)
        {
        }

        protected override string RecipeLocation => mPathService.AdvancedRecipeLocation;

        protected override bool IsImportedRecipeType(RecipeTypes recipeType)
        {
            return recipeType == RecipeTypes.coffeeAdvanced || recipeType == RecipeTypes.teaAdvanced;
        }
    }
}
