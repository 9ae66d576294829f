/*
 * Carries the read-only input for a TouchE advanced recipe: brew volume and temperature, plus
 * pressure and timing settings per phase. The validator ties several of these values together, so
 * changing one may require changing another.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Creation.Advanced.TouchE;

public class AdvancedRecipeInputModel
{
    public string Name { get; private set; }

    /// <summary>
    /// The TouchE creator does not read this and passes coffeeAdvanced instead.
    /// </summary>
    public RecipeTypes RecipeType { get; private set; }

    public double BrewVolume { get; private set; }

    /// <summary>
    /// The validator compares this to 365.15, which is 92°C in kelvin, so it is expected in kelvin.
    /// </summary>
    public double BrewTemperature { get; private set; }
    public double PreinfusionFlow { get; private set; }

    public double PreinfusionPressure { get; private set; }

    /// <summary>
    /// Must be at least DevelopmentPressure and at most 4 above it.
    /// </summary>
    public double TurbulencePressure { get; private set; }

    /// <summary>
    /// Must be strictly less than TurbulencePhaseTime.
    /// </summary>
    public double TurbulenceTransitionTime { get; private set; }

    public double TurbulencePhaseTime { get; private set; }    

    public double DevelopmentPressure { get; private set; }
	public double DevelopmentTransitionTime { get; private set; }

	public AdvancedRecipeInputModel(string name,
        RecipeTypes recipeType,
        double brewVolume,
        double brewTemperature,
        double preinfusionFlow,
        double preinfusionPressure,
        double turbulencePressure,
        double turbulenceTransitionTime,
        double turbulencePhaseTime,
        double developmentPressure,
        double developmentTransitionTime)
    {
        Name = name;
        RecipeType = recipeType;
        BrewVolume = brewVolume;
        BrewTemperature = brewTemperature;
        PreinfusionFlow = preinfusionFlow;
        PreinfusionPressure = preinfusionPressure;
        TurbulencePressure = turbulencePressure;
        TurbulenceTransitionTime = turbulenceTransitionTime;
        TurbulencePhaseTime = turbulencePhaseTime;
        DevelopmentPressure = developmentPressure;
        DevelopmentTransitionTime = developmentTransitionTime;
    }
}
