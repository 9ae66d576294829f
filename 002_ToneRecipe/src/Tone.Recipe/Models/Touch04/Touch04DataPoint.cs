/*
 * One step of a Touch04 recipe, already in machine units: seconds, ml per second, kelvin and a
 * phase enum value. All four are fixed after construction.
 */
namespace Tone.Recipe.Models.Touch04
{
    public class Touch04DataPoint 
    {
        public float TimeInS { get; private set; }
        public float FlowInMlPerS { get; private set; }
        public float TemperatureInK { get; private set; }
        public RecipePhases Phase { get; private set; }

        public Touch04DataPoint(float timeInS, float flowInMlPerS, float temperatureInK, RecipePhases phase)
        {
            TimeInS = timeInS;
            FlowInMlPerS = flowInMlPerS;
            TemperatureInK = temperatureInK;
            Phase = phase;
        }
    }
}
