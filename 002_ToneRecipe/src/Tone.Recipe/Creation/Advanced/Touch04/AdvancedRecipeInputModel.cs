/*
 * Carries the read-only input for a Touch04 advanced recipe, set once in the constructor. It
 * covers the brew settings, two separate extra-water settings for dilution and bypass, and up to
 * three pour phases. The creator narrows most doubles to float, and the validator reads only the
 * name and the phases.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Advanced.Touch04;

public class AdvancedRecipeInputModel
{
    public string Name { get; private set; }

    public RecipeTypes RecipeType { get; private set; }

    public string Category { get; private set; }

    /// <summary>
    /// Narrowed to float when the recipe is built.
    /// </summary>
    public double GroundCoffee { get; private set; }

    /// <summary>
    /// Narrowed to int by truncation when the recipe is built.
    /// </summary>
    public double BrewVolume { get; private set; }

    /// <summary>
    /// Passed to the recipe unchanged, next to the drip time from DripTimeCalculator.
    /// </summary>
    public int AdditionalDripTime { get; private set; }

    /// <summary>
    /// The dilution and bypass settings each have a volume, a mode and a temperature. No check here
    /// limits their values.
    /// </summary>
    public double DilutionVolume { get; private set; }

    public DilutionModes DilutionMode { get; private set; }

    public double DilutionTemperature { get; private set; }

    public double BypassVolume { get; private set; }

    /// <summary>
    /// Uses the same DilutionModes enum as DilutionMode.
    /// </summary>
    public DilutionModes BypassMode { get; private set; }

    public double BypassTemperature { get; private set; }

    /// <summary>
    /// Required: it is read without a null check.
    /// </summary>
    public AdvancedRecipePhaseInputModel BloomInput { get; private set; }

    /// <summary>
    /// Null leaves out this phase; DevelopementInput behaves the same.
    /// </summary>
    public AdvancedRecipePhaseInputModel TurbulenceInput { get; private set; }

    public AdvancedRecipePhaseInputModel DevelopementInput { get; private set; }

    public AdvancedRecipeInputModel(string name,
        RecipeTypes recipeType,
        string category,
        double groundCoffee,
        double brewVolume,
        int additionalDripTime,
        double dilutionVolume,
        DilutionModes dilutionMode,
        double dilutionTemperature,
        double bypassVolume,
        DilutionModes bypassMode,
        double bypassTemperature,
        AdvancedRecipePhaseInputModel bloomInput,
        AdvancedRecipePhaseInputModel turbulenceInput,
        AdvancedRecipePhaseInputModel developementInput)
    {
        Name = name;
        RecipeType = recipeType;
        Category = category;
        GroundCoffee = groundCoffee;
        BrewVolume = brewVolume;
        AdditionalDripTime = additionalDripTime;
        DilutionVolume = dilutionVolume;
        DilutionMode = dilutionMode;
        DilutionTemperature = dilutionTemperature;
        BypassVolume = bypassVolume;
        BypassMode = bypassMode;
        BypassTemperature = bypassTemperature;
        BloomInput = bloomInput;
        TurbulenceInput = turbulenceInput;
        DevelopementInput = developementInput;
    }
}
