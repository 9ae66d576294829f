/*
 * Carries the read-only input for a Touch03 advanced recipe. Only the constructor sets the values.
 * The validator and the data point creator read the phases, while the creator passes on the name,
 * type, volume and beverage type.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Creation.Advanced.Touch03;

public class AdvancedRecipeInputModel
{
    public string Name { get; private set; }

    public RecipeTypes RecipeType { get; private set; }

    /// <summary>
    /// The Touch03 creator does not pass Category to the recipe.
    /// </summary>
    public string Category { get; private set; }

    public double TargetVolume { get; private set; }

    public BeverageTypes BeverageType { get; private set; }

    /// <summary>
    /// Required: the validator and the point creator read it without a null check.
    /// </summary>
    public AdvancedRecipePhaseInputModel BloomInput { get; private set; }

    /// <summary>
    /// Null leaves out the turbulence phase in both validation and point building; the development
    /// input works the same way.
    /// </summary>
    public AdvancedRecipePhaseInputModel TurbulenceInput { get; private set; }

    public AdvancedRecipePhaseInputModel DevelopementInput { get; private set; }

    public AdvancedRecipeInputModel(string name,
        RecipeTypes recipeType,
        string category,
        double targetVolume,
        BeverageTypes beverageType,
        AdvancedRecipePhaseInputModel bloomInput,
        AdvancedRecipePhaseInputModel turbulenceInput,
        AdvancedRecipePhaseInputModel developementInput)
    {
        Name = name;
        RecipeType = recipeType;
        Category = category;
        TargetVolume = targetVolume;
        BeverageType = beverageType;
        BloomInput = bloomInput;
        TurbulenceInput = turbulenceInput;
        DevelopementInput = developementInput;
    }
}
