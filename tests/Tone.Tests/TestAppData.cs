using System.Runtime.CompilerServices;

// The app, the settings and the units are singletons, and the simulated machines share the discovery port: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tone.Tests
{
    /// <summary>
    /// Points the app data folder (FileSystem.Current.AppDataDirectory) at a fresh temporary folder before any test runs.
    /// </summary>
    public static class TestAppData
    {
        public static string Directory { get; private set; }

        /// <summary>
        /// A module initializer runs before any test in the assembly, so the folder and variable
        /// exist before the app or the settings first touch app data.
        /// </summary>
        [ModuleInitializer]
        public static void Initialize()
        {
            // A new folder per run, so files from earlier runs cannot clash, for example with
            // "exists" on category creation.
            Directory = Path.Combine(Path.GetTempPath(), "tone-tests-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            Environment.SetEnvironmentVariable("TONE_APPDATA", Directory);

            // The machine managers' loops and blocking connects hold pool threads; the simulator shares this process.
            ThreadPool.GetMinThreads(out int workers, out int ports);
            // Math.Max keeps a higher minimum if one is already set.
            ThreadPool.SetMinThreads(Math.Max(workers, 32), ports);
        }
    }
}
