/*
 * Declares the limits every advanced recipe value manager exposes. Each getter is virtual, and
 * with no setter or constructor it returns 0 unless a subclass overrides it.
 */
namespace Tone.Recipe.Values
{
    public abstract class AdvancedRecipeValueManagerBase
    {
        public virtual double MaxVolume { get; }

        public virtual double MinVolume { get; }

        public virtual double MaxTemperature { get; }

        public virtual double MinTemperature { get; }

        public virtual double MaxFlow { get; }

        public virtual double MinFlow { get; }

        public virtual int MaxPulses { get; }

        public virtual int MinPulses { get; }

        public virtual int MaxDelayTime { get; }

        public virtual int MinDelayTime { get; }

        public virtual double MinPulseTime { get; }
    }
}
