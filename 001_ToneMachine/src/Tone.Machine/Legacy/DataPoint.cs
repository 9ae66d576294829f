/*
 * Plain value record pairing a time with a flow, a temperature and a text phase label.
 */
namespace Tone.Machine.Legacy {
    public struct DataPoint
    {
        public int time;
        public int flow;
        public int temperature;
        public string phase;
    }
}
