// Stand-in for Microsoft.Maui.Storage.FileSystem (MAUI Essentials): the app data folder is the folder named by
// the environment variable TONE_APPDATA, else a "Tone" folder under the user's local application data.
namespace Microsoft.Maui.Storage
{
    public interface IFileSystem
    {
        string AppDataDirectory { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new AppDataFileSystem();

        private class AppDataFileSystem : IFileSystem
        {
            public string AppDataDirectory
            {
                get
                {
                    var directory = Environment.GetEnvironmentVariable("TONE_APPDATA");
                    if (string.IsNullOrEmpty(directory))
                    {
                        directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tone");
                    }
                    Directory.CreateDirectory(directory);
                    return directory;
                }
            }
        }
    }
}
