/*
 * Holds one editable freestyle pulse. Its pulse time and colour are derived on each read from the
 * current values, so edits to Volume, Flow or IsBrewing show up at once.
 */
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI.Models.Freestyle
{
    public class FreeestylePulseModel
    {
        public double Volume { get; set; }
        public double Temperature { get; set; }
        public double Flow { get; set; }
        public double DelayTime { get; set; }
        public bool IsBrewing { get; set; } = true;

        /// <summary>
        /// Volume over flow: 60 at a flow of 4 gives 15. A Flow of 0 gives infinity or NaN, not an
        /// exception.
        /// </summary>
        public double PulseTime => Volume / Flow;

        public Color Color => IsBrewing ? Tone.UI.MAUI.Resources.Styles.Colors.CoffeeFreestyle : Tone.UI.MAUI.Resources.Styles.Colors.Water;

        public FreeestylePulseModel(double volume, double temperature, double flow, double delay)
        {
            Volume = volume;
            Temperature = temperature;
            Flow = flow;
            DelayTime = delay;
        }

        /// <summary>
        /// A copy constructor. It carries over IsBrewing, which the value constructor leaves at
        /// true.
        /// </summary>
        public FreeestylePulseModel(FreeestylePulseModel model) : this(model.Volume, model.Temperature, model.Flow, model.DelayTime)
        {
            IsBrewing = model.IsBrewing;
        }
    }
}
