/*
 * Places recipe and set directories under a Touch03 folder in the app data directory. It also
 * exposes the Legacy locations, which use the same folder names directly under the app data
 * directory; LegacyRecipeImporter copies from these. Each path is recomputed on every access.
 */
namespace Tone.Recipe.Database
{
    public class Touch03PathService : PathServiceBase
    {
        public override string BasicRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch03/Proven Recipes"; }
        }

        public override string AdvancedRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch03/Advanced Recipes"; }
        }

        public override string FreestyleRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch03/Freestyle Recipes"; }
        }

        public override string SetLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch03/Sets"; }
        }

        /// <summary>
        /// These four properties are non-virtual and absent from PathServiceBase, so they can only
        /// be reached through a Touch03PathService reference.
        /// </summary>
        public string LegacyBasicRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Proven Recipes"; }
        }

        public string LegacyAdvancedRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Advanced Recipes"; }
        }

        public string LegacyFreestyleRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Freestyle Recipes"; }
        }

        public string LegacySetLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Sets"; }
        }
    }
}
