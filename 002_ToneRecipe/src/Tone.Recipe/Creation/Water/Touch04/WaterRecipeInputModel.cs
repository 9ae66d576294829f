/*
 * Carries what the user enters for a water recipe to WaterRecipeCreator, which does all
 * validation. The values are fixed once constructed.
 */
namespace Tone.Recipe.Creation.Water.Touch04
{
    public class WaterRecipeInputModel
    {
        public string Name { get; private set; }
        public double VolumeMl { get; private set; }
        public double TemperatureC { get; private set; }

        public WaterRecipeInputModel(string name, double volumeMl, double temperatureC)
        {
            this.Name = name;
            this.VolumeMl = volumeMl;
            this.TemperatureC = temperatureC;
        }
    }
}
