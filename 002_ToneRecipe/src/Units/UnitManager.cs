/*
 * Holds the app-wide volume and temperature unit in one lazily created shared instance. Each
 * setter raises its event only when the value actually changes. The basic value managers read
 * Instance on every getter call, so their limits follow the current setting without caching.
 */
namespace Tone.Recipe.Units
{
    public class UnitManager
    {
        /// <summary>
        /// Starts with a no-op handler, so the event always has at least one subscriber.
        /// </summary>
        public event System.Action<VolumeUnits> VolumeUnitChanged = (volumeUnit) => { };

        public event System.Action<TemperatureUnits> TemperatureUnitChanged = (temperatureUnit) => { };

        public static UnitManager Instance
        {
            get
            {
                // The lock means concurrent first callers still get the same single instance.
                lock (mLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new UnitManager();
                    }
                    return mInstance;
                }
            }
        }

        public VolumeUnits VolumeUnit
        {
            get => mVolumeUnits;
            set
            {
                // Assigning the current value again raises no event.
                if (mVolumeUnits != value)
                {
                    mVolumeUnits = value;
                    VolumeUnitChanged?.Invoke(mVolumeUnits);
                }
            }
        }

        public TemperatureUnits TemperatureUnit
        {
            get => mTemperatureUnits;
            set
            {
                if (mTemperatureUnits != value)
                {
                    mTemperatureUnits = value;
                    TemperatureUnitChanged?.Invoke(mTemperatureUnits);
                }
            }
        }

        private UnitManager()
        {
            // These assignments run inside the constructor, before any caller can subscribe, so
            // only the no-op handlers can see them.
            VolumeUnit = VolumeUnits.gram;
            TemperatureUnit = TemperatureUnits.celcius;
        }

        private static UnitManager mInstance = null;
        private static readonly object mLock = new();

        private VolumeUnits mVolumeUnits;
        private TemperatureUnits mTemperatureUnits;
    }
}
