/*
 * Turns the Touch03 freestyle pulse view models into a FreestyleRecipeInputModel for recipe
 * creation. Name, type, category, target volume and beverage type pass through unchanged.
 * GetPulseInputs copies the volume, temperature, flow and delay of each view model's Pulse into a
 * new pulse input model.
 */
using Tone.Recipe.Creation.Freestyle.Touch03;
using Tone.Recipe.Models;
using Tone.UI.MAUI.ViewModels.Bases.Freestyle.Controls;

namespace Tone.UI.MAUI.Services.Freestyle.Touch03
{
    public class FreestyleRecipeInputService
    {
        public static FreestyleRecipeInputModel GetInput(string name, RecipeTypes recipeType, string category, double targetVolume, BeverageTypes beverageType, FreestylePulseViewModel[] input)
        {
            return new FreestyleRecipeInputModel(name, recipeType, category, targetVolume, beverageType, GetPulseInputs(input));
        }

        private static FreestylePulseInputModel[] GetPulseInputs(FreestylePulseViewModel[] input)
        {
            // The result has one entry per view model in the same order; an empty array gives an
            // empty pulse list.
            var pulseInputs = new FreestylePulseInputModel[input.Length];
            for (var i = 0; i < input.Length; i++)
            {
                pulseInputs[i] = new FreestylePulseInputModel(
                    volume: input[i].Pulse.Volume,
                    temperature: input[i].Pulse.Temperature,
                    flow: input[i].Pulse.Flow,
                    delay: input[i].Pulse.DelayTime);
            }
            return pulseInputs;
        }
    }
}
