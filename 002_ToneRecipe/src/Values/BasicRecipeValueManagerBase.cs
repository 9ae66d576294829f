/*
 * Declares the defaults, bounds and step sizes of a basic recipe. Every property is virtual and
 * returns 0 unless a subclass overrides it.
 */
namespace Tone.Recipe.Values
{
    public abstract class BasicRecipeValueManagerBase
    {
        public virtual double DefaultVolume { get; }

        public virtual double MaxVolume { get; }

        public virtual double MinVolume { get; }

        public virtual double VolumeSteps { get; }

        public virtual double DefaulteTemperature { get; }

        public virtual double MaxTemperature { get; }

        public virtual double MinTemperature { get; }

        public virtual double TemperatureSteps { get; }
    }
}
