/*
 * Base for device-specific path services. Subclasses override the recipe and set locations, while
 * the settings location and path joining are shared. Without an override, the four get-only
 * locations are never assigned and return null.
 */
namespace Tone.Recipe.Database
{
    public class PathServiceBase
    {
        public virtual string BasicRecipeLocation { get; }
        public virtual string AdvancedRecipeLocation { get; }
        public virtual string FreestyleRecipeLocation { get; }
        public virtual string SetLocation { get; }
        public string SettingsLocation
        {
            get { return FileSystem.Current.AppDataDirectory ?? ""; }
        }

        public string CreatePath(string segment1, string segment2)
        {
            // Joins with a single "/", so ("a", "b") gives "a/b"; separators already in the
            // segments are kept as given.
            return segment1 + "/" + segment2;
        }

        public string CreatePath(string segment1, string segment2, string segment3)
        {
            return this.CreatePath(this.CreatePath(segment1, segment2), segment3);
        }
    }
}
