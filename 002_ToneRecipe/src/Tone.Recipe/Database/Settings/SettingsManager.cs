/*
 * Keeps one process-wide copy of the app settings and mirrors it to an "AppSettings" JSON file in
 * the app data directory. The first access to Instance constructs the manager. Construction
 * removes an old "Settings" file, then loads the JSON file if it exists or writes the defaults if
 * it does not. Every property setter changes the in-memory copy and immediately rewrites the whole
 * file.
 */
using System.Text.Json;
using Tone.Recipe.Units;

namespace Tone.Recipe.Database.Settings
{
    public class SettingsManager
    {
        private static SettingsManager mInstance = null;
        private static readonly object mLock = new object();

        private string mSettingFilePath;
        private string mLegacySettingFilePath;

        private PathServiceBase mPathService = new PathServiceBase();
        /// <summary>
        /// These defaults apply until a file is loaded and are what gets written on first run:
        /// initial launch true, version number 100, and the gram and celcius units.
        /// </summary>
        private Settings mSettings = new Settings(true, 100, VolumeUnits.gram, TemperatureUnits.celcius);

        public static SettingsManager Instance
        {
            get
            {
                // The lock ensures that concurrent first accesses create only one instance.
                lock (mLock)
                {
                    if (mInstance == null) { mInstance = new SettingsManager();}
                    return mInstance;
                }
            }
        }

        public bool IsInitialLaunch
        {
            get { return mSettings.IsInitialLaunch; }
            // Each setter saves at once, so changing several properties writes the file once per
            // property.
            set { mSettings.IsInitialLaunch = value; SaveSettings(); }
        }

        public int AppVersionNumber
        {
            get { return mSettings.AppVersionNumber; }
            set { mSettings.AppVersionNumber = value; SaveSettings(); }
        }   
        
        public VolumeUnits VolumeUnit
        {
            get { return mSettings.VolumeUnit; }
            set { mSettings.VolumeUnit = value; SaveSettings(); }
        } 

        public TemperatureUnits TemperatureUnit
        {
            get { return mSettings.TemperatureUnit; }
            set { mSettings.TemperatureUnit = value; SaveSettings(); }
        }

        private SettingsManager()
        {
            mSettingFilePath = mPathService.CreatePath(mPathService.SettingsLocation, "AppSettings");
            mLegacySettingFilePath = mPathService.CreatePath(mPathService.SettingsLocation, "Settings");
            // The old file is deleted before the new one is read or written, and its contents are
            // not carried over.
            DeleteLegacySettingFile();
            if (File.Exists(mSettingFilePath)) { LoadSettings(); }
            else {SaveSettings();}
        }

        private void LoadSettings()
        {
            var jsonString = File.ReadAllText(mSettingFilePath);
            mSettings = JsonSerializer.Deserialize<Settings>(jsonString);
        }

        private void SaveSettings()
        {
            var jsonString = JsonSerializer.Serialize(mSettings);
            File.WriteAllText(mSettingFilePath, jsonString);
        }

        private void DeleteLegacySettingFile()
        {
             if (File.Exists(mLegacySettingFilePath)) { File.Delete(mLegacySettingFilePath); }
        }
    }
}
