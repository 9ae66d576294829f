/*
 * Copies a stored Touch03 recipe input model back into the phase view models for editing. Numbers
 * are written into the text-based fields with ToString. Each view model's volume limits are then
 * refreshed from the recipe's target volume.
 */
using Tone.Recipe.Creation.Advanced.Touch03;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

namespace Tone.UI.MAUI.Services.Advanced.Touch03;

internal class AdvancedRecipeLoadService
{
    public static void UpdateBloomInput(BloomingInputViewModel bloomingInput, AdvancedRecipeInputModel input)
    {
        // Reads BloomInput directly, so the model's bloom phase must be non-null.
        bloomingInput.Water.Volume = input.BloomInput.Volume;
        bloomingInput.Temperature.Temperature = input.BloomInput.Temperature;
        bloomingInput.Flow.Value = input.BloomInput.Flow.ToString();
        bloomingInput.UpdateTargetVolume(input.TargetVolume);
    }

    public static void UpdateTurbulenceInput(TurbulenceInputViewModel turbulenceInput, AdvancedRecipeInputModel input)
    {
        turbulenceInput.Water.Volume = input.TurbulenceInput.Volume;
        turbulenceInput.Temperature.Temperature = input.TurbulenceInput.Temperature;
        turbulenceInput.Flow.Value = input.TurbulenceInput.Flow.ToString();
        turbulenceInput.Pulse.Value = input.TurbulenceInput.Pulses.ToString();
        turbulenceInput.DelayTime.Value = input.TurbulenceInput.DelayTime.ToString();
        turbulenceInput.UpdateTargetVolume(input.TargetVolume);
        // The turbulence maximum is what the target volume leaves after bloom: a target of 300 and
        // a bloom of 50 give 250.
        turbulenceInput.UpdateMaxVolume(input.TargetVolume - input.BloomInput.Volume);
    }
    
    public static void UpdateDevelopementInput(DevelopementInputViewModel developementInput, AdvancedRecipeInputModel input)
    {
        developementInput.Temperature.Temperature = input.DevelopementInput.Temperature;
        developementInput.Flow.Value = input.DevelopementInput.Flow.ToString();
        developementInput.Pulse.Value = input.DevelopementInput.Pulses.ToString();
        developementInput.DelayTime.Value = input.DevelopementInput.DelayTime.ToString();
        // Development volume is not copied but derived as the remainder, for example 300 - 50 -
        // 150 = 100. This reads TurbulenceInput.Volume, so the model's turbulence phase must be
        // non-null.
        developementInput.UpdateVolume(input.TargetVolume,
            input.TargetVolume - input.BloomInput.Volume - input.TurbulenceInput.Volume);
    }
}
