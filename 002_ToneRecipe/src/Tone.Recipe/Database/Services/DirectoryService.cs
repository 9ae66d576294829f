/*
 * Lists the direct subdirectories of a path by name only, ordered either by name or by creation
 * time. Both public methods build DirectoryEntry records holding creation time and last path
 * segment, sort them, and then reduce them back to names.
 */
namespace Tone.Recipe.Database.Services
{
    internal class DirectoryService
    {
        public class DirectoryEntry
        {
            public DateTime Created { get; set; }
            public string Name { get; set; }

            public DirectoryEntry(DateTime created, string name)
            {
                Created = created;
                Name = name;
            }
        }

        public static string[] GetNameOrderedDirectories(string path)
        {
            // OrderBy uses the default culture-aware string comparison and is stable.
            return GetDirectoryNames(GetUnsortedDirectoryEntries(path).OrderBy(entry => entry.Name).ToArray());
        }

        public static string[] GetTimeOrderedDirectories(string path)
        {
            return GetDirectoryNames(SortDirectoryEntries(GetUnsortedDirectoryEntries(path)));
        }

        private static List<DirectoryEntry> GetUnsortedDirectoryEntries(string path)
        {
            // Only direct children are listed, and a missing path throws from GetDirectories.
            var directories = System.IO.Directory.GetDirectories(path);
            var directoryEntries = new List<DirectoryEntry>();
            for (int i = 0; i < directories.Length; i++)
            {
                // Path.GetFileName keeps only the last segment, so ".../Sets/Import/Brunch"
                // becomes "Brunch".
                directoryEntries.Add(
                    new DirectoryEntry(System.IO.Directory.GetCreationTime(directories[i]), Path.GetFileName(directories[i]))
                );
            }
            return directoryEntries;
        }

        private static DirectoryEntry[] SortDirectoryEntries(List<DirectoryEntry> unsortedDirecties)
        {
            // Sorts oldest first. List.Sort is not stable, so entries with equal creation times
            // may come out in any order.
            unsortedDirecties.Sort(delegate (DirectoryEntry x, DirectoryEntry y)
            {
                return DateTime.Compare(x.Created, y.Created);
            });
            return unsortedDirecties.ToArray();
        }

        private static string[] GetDirectoryNames(DirectoryEntry[] directoryEntries)
        {
            string[] directories = new string[directoryEntries.Length];
            for (int i = 0; i < directoryEntries.Length; i++)
            {
                directories[i] = directoryEntries[i].Name;
            }
            return directories;
        }
    }
}
