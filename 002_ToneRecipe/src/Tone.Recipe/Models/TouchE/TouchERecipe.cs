/*
 * TouchE recipe: unlike the Touch03 and Touch04 recipes it holds no data point array, only three
 * value objects for the preinfusion, turbulence and development stages. The constructor takes
 * their parameters flat and groups them, so callers must keep the argument order exactly. All of
 * these parameters are doubles, so the compiler will not catch two swapped values. The TouchE
 * advanced load service reads the objects back field by field.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Models.TouchE
{
    public class TouchERecipe : ToneRecipe
    {
        public PreinfusionValues PreinfusionValues { get; private set; }
        public TurbulenceValues TurbulenceValues { get; private set; }
        public DevelopmentValues DevelopmentValues { get; private set; }
        public TouchERecipe(string name,
                            int number,
                            int totalVolumeInMl,
                            RecipeTypes recipeType,
                            double preinfusionFlow,
                            double preinfusionPressure,
                            double preinfusionTemperature,
                            double turbulencePressure,
                            double turbulenceTransitionTime,
                            double turbulencePhaseTime,
                            double turbulenceTemperature,
                            double developementPressure,
                            double developmentFlow,
                            double developmentTransitionTime,
                            double developmentTemperature) : base(name, number, totalVolumeInMl, recipeType)
        {
            this.PreinfusionValues = new PreinfusionValues(preinfusionFlow, preinfusionPressure, preinfusionTemperature);
            this.TurbulenceValues = new TurbulenceValues(turbulencePressure, turbulenceTransitionTime, turbulencePhaseTime, turbulenceTemperature);
            // Pressure comes before flow here, which matches the parameter order of the
            // DevelopmentValues constructor.
            this.DevelopmentValues = new DevelopmentValues(developementPressure, developmentFlow, developmentTransitionTime, developmentTemperature);
        }
    }
}
