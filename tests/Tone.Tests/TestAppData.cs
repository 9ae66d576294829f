using System.Runtime.CompilerServices;

namespace Tone.Tests
{
    /// <summary>
    /// Points the app data folder (FileSystem.Current.AppDataDirectory) at a fresh temporary folder before any test runs.
    /// </summary>
    public static class TestAppData
    {
        public static string Directory { get; private set; }

        [ModuleInitializer]
        public static void Initialize()
        {
            Directory = Path.Combine(Path.GetTempPath(), "tone-tests-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            Environment.SetEnvironmentVariable("TONE_APPDATA", Directory);
        }
    }
}
