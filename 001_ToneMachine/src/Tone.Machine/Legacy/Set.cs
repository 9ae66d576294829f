/*
 * Plain value record of a name and a timestamp, with the timestamp kept as text.
 */
namespace Tone.Machine.Legacy {
    public struct Set
    {
        public string name;
        public string timeStamp;
    }
}
