/*
 * Holds one freestyle Touch03 pour: volume, temperature and flow, plus a delay that becomes a
 * pause before the pour when it is non-zero.
 */
namespace Tone.Recipe.Creation.Freestyle.Touch03
{
    public class FreestylePulseInputModel
    {
        public double Volume { get; private set; }
        public double Temperature { get; private set; }
        /// <summary>
        /// Divided into Volume to get the pour time, which the validator checks.
        /// </summary>
        public double Flow { get; private set; }
        public double Delay { get; private set; }

        public FreestylePulseInputModel( double volume, double temperature, double flow , double delay)
        {
            Volume = volume;
            Temperature = temperature;
            Flow = flow;
            Delay = delay;
        }
    }
}
