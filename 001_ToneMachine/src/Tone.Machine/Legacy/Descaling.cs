/*
 * Plain value record of three counters: a maximum volume, a current volume and a count.
 */
namespace Tone.Machine.Legacy {
    public struct Descaling
    {
        public int maxVolume;
        public int currentVolume;
        public int count;
    }
}
