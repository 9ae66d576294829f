/*
 * Builds a Touch04Recipe from basic coffee or tea input. Each CreateRecipe checks the file name,
 * picks the creator subclass for the recipe type and stores it in a field. It then asks that
 * creator for the data points and wraps them with fixed recipe settings. The selection must run
 * before the field is read, and each call replaces the previous creator. Recipe types outside the
 * listed cases throw NotImplementedException before any data point is built.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Services;
using Tone.Recipe.Creation.Basic.Touch04.Coffee;
using Tone.Recipe.Creation.Basic.Touch04.Tea;

namespace Tone.Recipe.Creation.Basic.Touch04
{
    public class BasicRecipeCreator
    {
        /// <summary>
        /// Null until the first coffee call, then set by DefineCoffeeRecipeCreator on every coffee
        /// call.
        /// </summary>
        private BasicCoffeeRecipeCreator mCoffeeRecipeCreator;
        private BasicTeaRecipeCreator mTeaRecipeCreator;

        public Touch04Recipe CreateRecipe(BasicCoffeeRecipeInputModel input)
        {
            // The name check comes first, ahead of creator selection and data-point work.
            NameInputValidationService.ValidateNameInput(input.FileName);
            DefineCoffeeRecipeCreator(input.RecipeType);

            Touch04DataPoint[] datapoints = mCoffeeRecipeCreator.Create(input);

            // The int cast truncates the volume, e.g. 1250.7 becomes 1250. Dilution comes from the
            // input and is applied during brewing. Drip time is a computed base plus the input's
            // extra time.
            Touch04Recipe advancedRecipe = new Touch04Recipe
                (
                    name: input.FileName,
                    number: 0,
                    totalVolumeInMl: (int)input.Volume,
                    recipeType: input.RecipeType,
                    dilutionVolume: (float)input.DilutionVolume,
                    dilutionTemperatureInK: (float)input.DilutionTemperature,
                    dilutionMode: DilutionModes.during,
                    bypassVolume: 0,
                    bypassTemperatureInK: 0,
                    bypassMode: DilutionModes.none,
                    baseDripTimeInS: DripTimeCalculator.GetDripTime(),
                    additionalDripTime: input.AdditionalDripTime,
                    groundCoffee: (float)input.GroundCoffee,
                    brewBasketNumber: 0,
                    vesselType: Tone.Recipe.Models.VesselTypes.flat,
                    dataPoints: datapoints
                );

            return advancedRecipe;
        }

        public Touch04Recipe CreateRecipe(BasicTeaRecipeInputModel input)
        {
            NameInputValidationService.ValidateNameInput(input.FileName);
            DefineTeaRecipeCreator(input.RecipeType);

            Touch04DataPoint[] datapoints = mTeaRecipeCreator.Create(input);

            // Tea uses no dilution, bypass or drip time. Ground product is fixed at 12, the same
            // number BasicTeaRecipeCreator sets as RecipeProductPerLiter.
            Touch04Recipe advancedRecipe = new Touch04Recipe
                (
                    name: input.FileName,
                    number: 0,
                    totalVolumeInMl: (int)input.Volume,
                    recipeType: input.RecipeType,
                    dilutionVolume: 0,
                    dilutionTemperatureInK: 0,
                    dilutionMode: DilutionModes.none,
                    bypassVolume: 0,
                    bypassTemperatureInK: 0,
                    bypassMode: DilutionModes.none,
                    baseDripTimeInS: 0,
                    additionalDripTime: 0,
                    groundCoffee: 12f,
                    brewBasketNumber: 0,
                    vesselType: Tone.Recipe.Models.VesselTypes.flat,
                    dataPoints: datapoints
                );

            return advancedRecipe;
        }

        /// <summary>
        /// Maps the four coffee types to their creators; tea types and any other value throw.
        /// </summary>
        private void DefineCoffeeRecipeCreator(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.coffeeMildBasic:
                    mCoffeeRecipeCreator = new CoffeeMildCreator();
                    break;

                case RecipeTypes.coffeeMediumBasic:
                    mCoffeeRecipeCreator = new CoffeeMediumCreator();
                    break;

                case RecipeTypes.coffeeBoldBasic:
                    mCoffeeRecipeCreator = new CoffeeBoldCreator();
                    break;

                case RecipeTypes.coffeeXtraBoldBasic:
                    mCoffeeRecipeCreator = new CoffeeXtraBoldCreator();
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Maps the three tea types to their creators; coffee types and any other value throw.
        /// </summary>
        private void DefineTeaRecipeCreator(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.teaMildBasic:
                    mTeaRecipeCreator = new TeaMildCreator();
                    break;

                case RecipeTypes.teaMediumBasic:
                    mTeaRecipeCreator = new TeaMediumCreator();
                    break;

                case RecipeTypes.teaBoldBasic:
                    mTeaRecipeCreator = new TeaBoldCreator();
                    break;

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
