/*
 * Describes one step of an advanced recipe for visualization. Both kinds carry a pulse type and a
 * time. Volume pulses add a flow. Delay pulses store their delay as the time.
 */
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;

namespace Tone.UI.MAUI.Models.Advanced
{
    public abstract class AdvancedPulseModel
    {
        public AdvancedRecipePulseType Type { get; }
        public double PulseTime { get; }

        protected AdvancedPulseModel(double pulseTime, AdvancedRecipePulseType type)
        {
            PulseTime = pulseTime;
            Type = type;
        }
    }

    public class VolumePulseModel : AdvancedPulseModel
    {
        public double Flow { get; }

        public VolumePulseModel(double pulseTime, double flow, AdvancedRecipePulseType type) : base(pulseTime, type)
        {
            Flow = flow;
        }
    }

    public class DelayPulseModel : AdvancedPulseModel
    {
        /// <summary>
        /// The delay is passed through as PulseTime, so code that lays pulses out along time treats
        /// both kinds alike.
        /// </summary>
        public DelayPulseModel(double delay, AdvancedRecipePulseType type) : base(delay, type)
        {
        }
    }
}
