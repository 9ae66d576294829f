/*
 * Reuses every advanced limit of its base but overrides MinDelayTime, which returns 0 instead of
 * 3.
 */
namespace Tone.Recipe.Values.Touch04
{
    public class FreestyleRecipeValueManager : AdvancedRecipeValueManager
    {
        public override int MinDelayTime => minDelayTime;

        private readonly int minDelayTime;
    }
}
