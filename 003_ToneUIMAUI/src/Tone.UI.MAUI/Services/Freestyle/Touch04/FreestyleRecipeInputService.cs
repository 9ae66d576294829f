/*
 * Builds a Touch04 FreestyleRecipeInputModel from recipe settings and freestyle pulse view models.
 * Brew ratio, total volume and additional drip time pass straight through. GetPulseInputs makes
 * one pulse input per view model, in order, from its Pulse.
 */
using Tone.UI.MAUI.Touch04;
using Tone.Recipe.Models;
using Tone.Recipe.Creation.Freestyle.Touch04;

namespace Tone.UI.MAUI.Services.Freestyle.Touch04
{
    public class FreestyleRecipeInputService
    {
        public static FreestyleRecipeInputModel GetInput(string name, RecipeTypes recipeType, string category, double brewRatio, double totalVolume, int additionalDripTime, Tone.UI.MAUI.Touch04.FreestylePulseViewModel[] input)
        {
            return new FreestyleRecipeInputModel(name, recipeType, category, brewRatio, totalVolume, additionalDripTime, GetPulseInputs(input));
        }

        private static FreestylePulseInputModel[] GetPulseInputs(Tone.UI.MAUI.Touch04.FreestylePulseViewModel[] input)
        {
            var pulseInputs = new FreestylePulseInputModel[input.Length];
            for(var i = 0; i < input.Length; i++)
            {            
                // Unlike the Touch03 input, each pulse here also carries its IsBrewing flag
                // alongside volume, temperature, flow and delay.
                pulseInputs[i] = new FreestylePulseInputModel(
                    isBrewing: input[i].Pulse.IsBrewing, 
                    volume: input[i].Pulse.Volume, 
                    temperature: input[i].Pulse.Temperature, 
                    flow: input[i].Pulse.Flow, 
                    delay: input[i].Pulse.DelayTime);
            }
            return pulseInputs;
        }
    }
}
