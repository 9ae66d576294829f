/*
 * Builds a complete Touch03 recipe from basic coffee or tea input. It picks a strength-specific
 * creator from the recipe type and lets it produce the data points. It then wraps them with the
 * file name, volume, type, point count, vessel and beverage. The chosen creator is kept in a field
 * that each CreateRecipe call sets before using it.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Services;

namespace Tone.Recipe.Creation.Basic.Touch03;

public class BasicRecipeCreator
{
    private Touch03.Coffee.BasicCoffeeRecipeCreator? mCoffeeRecipeCreator;
    private Touch03.Tea.BasicTeaRecipeCreator? mTeaRecipeCreator;

    /// <summary>
    /// The name is validated before the creator is chosen. Any recipe type other than the four
    /// coffee basic types throws NotImplementedException from DefineCoffeeRecipeCreator.
    /// </summary>
    public Touch03Recipe CreateRecipe(Touch03.Coffee.BasicCoffeeRecipeInputModel input)
    {
        NameInputValidationService.ValidateNameInput(input.FileName);
        DefineCoffeeRecipeCreator(input.RecipeType);

        var recipeDataPoints = mCoffeeRecipeCreator.Create(input.Volume, input.VesselType);

        // The point count passed to the recipe is the length of the generated array, so it matches
        // the data handed over with it.
        return new Touch03Recipe(input.FileName, 0, input.Volume, input.RecipeType, recipeDataPoints.Length, 
            input.VesselType, BeverageTypes.coffee, recipeDataPoints);
    }

    /// <summary>
    /// Tea input has no vessel, so the recipe uses VesselTypes.none, and the creator receives the
    /// water temperature instead of a vessel type.
    /// </summary>
    public Touch03Recipe CreateRecipe(Touch03.Tea.BasicTeaRecipeInputModel input)
    {
        NameInputValidationService.ValidateNameInput(input.FileName);
        DefineTeaRecipeCreator(input.RecipeType);

        var recipeDataPoints = mTeaRecipeCreator.Create(input.Volume, input.Temperature);

        return new Touch03Recipe(input.FileName, 0, input.Volume, input.RecipeType, recipeDataPoints.Length, 
            VesselTypes.none, BeverageTypes.tea, recipeDataPoints);
    }

    /// <summary>
    /// Maps each coffee basic type to its creator and replaces any creator left from an earlier
    /// call. Tea types fall into the default branch and throw.
    /// </summary>
    private void DefineCoffeeRecipeCreator(RecipeTypes recipeType)
    {
        switch (recipeType)
        {
            case RecipeTypes.coffeeMildBasic:
                mCoffeeRecipeCreator = new Touch03.Coffee.CoffeeMildCreator();
                break;
            case RecipeTypes.coffeeMediumBasic:
                mCoffeeRecipeCreator = new Touch03.Coffee.CoffeeMediumCreator();
                break;
            case RecipeTypes.coffeeBoldBasic:
                mCoffeeRecipeCreator = new Touch03.Coffee.CoffeeBoldCreator();
                break;
            case RecipeTypes.coffeeXtraBoldBasic:
                mCoffeeRecipeCreator = new Touch03.Coffee.CoffeeXtraBoldCreator();
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Does the same mapping for the three tea basic types. Coffee types and any other value throw
    /// NotImplementedException.
    /// </summary>
    private void DefineTeaRecipeCreator(RecipeTypes recipeType)
    {
        switch (recipeType)
        {
            case RecipeTypes.teaMildBasic:
                mTeaRecipeCreator = new Touch03.Tea.TeaMildCreator();
                break;
            case RecipeTypes.teaMediumBasic:
                mTeaRecipeCreator = new Touch03.Tea.TeaMediumCreator();
                break;
            case RecipeTypes.teaBoldBasic:
                mTeaRecipeCreator = new Touch03.Tea.TeaBoldCreator();
                break;
            default:
                throw new NotImplementedException();
        }
    }
}
