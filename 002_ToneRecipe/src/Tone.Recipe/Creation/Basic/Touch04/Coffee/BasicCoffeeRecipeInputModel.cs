/*
 * Immutable holder of a basic coffee request; the constructor sets every property once and all
 * setters are private.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Creation.Basic.Touch04.Coffee;

public class BasicCoffeeRecipeInputModel
{
    public string FileName { get; private set; }
    public RecipeTypes RecipeType { get; private set; }
    public string Category { get; private set; }
    public double GroundCoffee { get; private set; }
    public double Volume { get; private set; }
    public double DilutionVolume { get; private set; }
    public double DilutionTemperature { get; private set; }
    public int AdditionalDripTime { get; private set; }
    
    /// <summary>
    /// In BasicCoffeeRecipeCreator.Create, GroundCoffee feeds the bloom water ratio and Volume
    /// becomes the total water volume. Values are stored as given, with no checks here.
    /// </summary>
    public BasicCoffeeRecipeInputModel(string fileName, RecipeTypes recipeType, string category, double groundCoffee, double volume, double dilutionVolume, double dilutionTemperature, int additionalDripTime)
    {
        FileName = fileName;
        RecipeType = recipeType;
        Category = category;
        GroundCoffee = groundCoffee;
        Volume = volume;
        DilutionVolume = dilutionVolume;
        DilutionTemperature = dilutionTemperature;
        AdditionalDripTime = additionalDripTime;
    }
}
