/*
 * Keeps user categories as sub-folders of one location. Creating a category checks its name, then
 * rejects an existing folder, then rejects going past the limit. Listing returns the folders in
 * time order.
 */
using Tone.Recipe.Database.Services;
using Tone.Recipe.Services;

namespace Tone.Recipe.Database.Bases
{
    /// <summary>
    /// User categories of recipes or sets: one folder each under a location, in the order they were created.
    /// </summary>
    public class CategoryManager
    {
        private string mLocation;

        /// <summary>
        /// The cap on categories per location. Callers also use it to size one slot per category.
        /// </summary>
        private readonly int maxCategories = 7;

        public int MaxCategories => maxCategories;

        public CategoryManager(string location)
        {
            mLocation = location;
            // The location is created up front, so listing works on the first run with no folders
            // yet.
            Directory.CreateDirectory(mLocation);
        }

        public string[] LoadCategories()
        {
            return DirectoryService.GetTimeOrderedDirectories(mLocation);
        }

        public void CreateCategory(string name)
        {
            NameInputValidationService.ValidateNameInput(name);
            // The duplicate check comes before the count check, so a repeated name reports
            // "already exists" even when the limit is full.
            if (Directory.Exists(GetPath(name))) { throw new Exception("category " + name + " already exists"); }
            if (LoadCategories().Length >= MaxCategories) { throw new Exception($"no more than {MaxCategories} categories possible"); }
            Directory.CreateDirectory(GetPath(name));
        }

        public void RemoveCategory(string name)
        {
            // A missing category is ignored. Deletion is recursive, so the recipe files inside go
            // with the folder.
            if (Directory.Exists(GetPath(name))) { Directory.Delete(GetPath(name), true); }
        }

        private string GetPath(string name) { return mLocation + "/" + name; }
    }
}
