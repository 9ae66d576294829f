/*
 * Overrides only the advanced recipe location, under a TouchE folder; the other locations keep the
 * base behavior.
 */
namespace Tone.Recipe.Database
{
    public class TouchEPathService : PathServiceBase
    {
        public override string AdvancedRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/TouchE/Advanced Recipes"; }
        }
    }
}
