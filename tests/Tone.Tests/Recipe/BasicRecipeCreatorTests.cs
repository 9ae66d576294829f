/*
 * Checks the basic recipe creators: type and volume settings come from the input, data points add
 * up to the requested volume, and names that cannot be stored are refused.
 */
using Tone.Recipe.Models;

namespace Tone.Tests.Recipe
{
    public class BasicRecipeCreatorTests
    {
        [Fact]
        public void Touch03CoffeeRecipeDeliversItsVolume()
        {
            // A Touch03 mild coffee of 300 ml for a flat vessel.
            var input = new Tone.Recipe.Creation.Basic.Touch03.Coffee.BasicCoffeeRecipeInputModel("Morning", RecipeTypes.coffeeMildBasic, "coffee mild", 300, VesselTypes.flat);

            var recipe = new Tone.Recipe.Creation.Basic.Touch03.BasicRecipeCreator().CreateRecipe(input);

            Assert.Equal(RecipeTypes.coffeeMildBasic, recipe.RecipeType);
            Assert.Equal(BeverageTypes.coffee, recipe.BeverageType);
            Assert.Equal(300, recipe.VolumeInMl);
            Assert.Equal(recipe.Length, recipe.DataPoints.Length);
            // Touch03 points keep time in 100 ms steps and flow scaled by ten; dividing both by
            // ten and summing time×flow must give 300 ml after rounding.
            Assert.Equal(300, recipe.DataPoints.Sum(p => p.TimeIn100ms / 10 * p.FlowIn100msPerS / 10), 0);
            Assert.Equal("extraction", recipe.DataPoints.Last().Phase);
        }

        [Fact]
        public void Touch04CoffeeRecipeDeliversItsVolumeAndKeepsTheDripTime()
        {
            // A Touch04 bold coffee with ground coffee 60, volume 1000 ml, dilution 200 ml and 30
            // s extra drip time.
            var input = new Tone.Recipe.Creation.Basic.Touch04.Coffee.BasicCoffeeRecipeInputModel("Morning", RecipeTypes.coffeeBoldBasic, "coffee bold", 60, 1000, 200, 90, 30);

            var recipe = new Tone.Recipe.Creation.Basic.Touch04.BasicRecipeCreator().CreateRecipe(input);

            Assert.Equal(RecipeTypes.coffeeBoldBasic, recipe.RecipeType);
            Assert.Equal(1000, recipe.VolumeInMl);
            Assert.Equal(200, recipe.DilutionVolumeInMl);
            Assert.Equal(30, recipe.AdditionalDripTimeInS);
            Assert.Equal(60, recipe.GroundCoffee);
            // Touch04 points use seconds and ml/s, so time×flow sums straight to 1000 ml.
            Assert.Equal(1000, recipe.DataPoints.Sum(p => p.TimeInS * p.FlowInMlPerS), 0);
        }

        /// <summary>
        /// An empty name and a name containing '#' must each make CreateRecipe throw; any exception
        /// type passes.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("Bold#1")]
        public void NamesThatCannotBeStoredAreRefused(string name)
        {
            var input = new Tone.Recipe.Creation.Basic.Touch03.Coffee.BasicCoffeeRecipeInputModel(name, RecipeTypes.coffeeMildBasic, "coffee mild", 300, VesselTypes.v);

            Assert.ThrowsAny<Exception>(() => new Tone.Recipe.Creation.Basic.Touch03.BasicRecipeCreator().CreateRecipe(input));
        }
    }
}
