/*
 * Holds one freestyle Touch04 pour. IsBrewing decides whether its data points are tagged as
 * brewing (no phase) or as water, and a non-zero Delay adds a pause before the pour.
 */
namespace Tone.Recipe.Creation.Freestyle.Touch04
{
    public class FreestylePulseInputModel
    {
        /// <summary>
        /// Unlike the other values, this one stays settable after construction.
        /// </summary>
        public bool IsBrewing { get; set; }

        public double Volume { get; private set; }
        public double Temperature { get; private set; }
        public double Flow { get; private set; }
        public double Delay { get; private set; }

        public FreestylePulseInputModel(bool isBrewing, double volume, double temperature, double flow, double delay)
        {
            this.IsBrewing = isBrewing;
            this.Volume = volume;
            this.Temperature = temperature;
            this.Flow = flow;
            this.Delay = delay;
        }
    }
}
