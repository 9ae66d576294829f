/*
 * Places recipe and set directories under a Touch04 folder in the app data directory and adds a
 * water recipe location.
 */
namespace Tone.Recipe.Database
{
    public class Touch04PathService : PathServiceBase
    {
        public override string BasicRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch04/Proven Recipes"; }
        }

        public override string AdvancedRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch04/Advanced Recipes"; }
        }

        public override string FreestyleRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch04/Freestyle Recipes"; }
        }

        /// <summary>
        /// This property is not part of PathServiceBase, so WaterRecipeFileManger casts its path
        /// service to this type to reach it.
        /// </summary>
        public string WaterRecipeLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch04/Water Recipes"; }
        }

        public override string SetLocation
        {
            get { return FileSystem.Current.AppDataDirectory + "/Touch04/Sets"; }
        }
    }
}
