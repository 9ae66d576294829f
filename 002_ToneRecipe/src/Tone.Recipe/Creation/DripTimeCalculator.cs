using Tone.Recipe.Values.Touch04;

namespace Tone.Recipe.Creation
{
    public static class DripTimeCalculator
    {
        /// <summary>
        /// The base drip time of a Touch04 recipe: the shortest drip time the Touch04 value managers allow.
        /// What the user enters is stored on top of it as the additional drip time.
        /// </summary>
        public static int GetDripTime()
        {
            return new AdvancedRecipeValueManager().MinDripTime;
        }
    }
}
