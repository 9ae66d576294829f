/*
 * Builds the Touch04 recipe input model. Instead of a single target volume, this model carries
 * brew ratio, brew volume, extra drip time, and separate dilution and bypass settings. GetInput
 * passes those values through unchanged and adds one phase model per phase, parsing each phase's
 * text fields into numbers. Bloom is always built; turbulence and development become null when
 * their view model is disabled. A failed parse in any enabled phase throws while the arguments are
 * evaluated, so no model is returned.
 */
using Tone.Recipe.Creation.Advanced.Touch04;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

namespace Tone.UI.MAUI.Services.Advanced.Touch04;

public class AdvancedRecipeInputService
{
    public static AdvancedRecipeInputModel GetInput(
        string name,
        RecipeTypes recipeType,
        string category,
        double brewRatio,
        double brewVolume,
        int additionalDripTime,
        double dilutionVolume,
        DilutionModes dilutionMode,
        double dilutionTemperature, 
        double bypassVolume, 
        DilutionModes bypassMode,
        double bypassTemperature,
        AdvancedRecipePulseServiceInput input)
    {
        return new AdvancedRecipeInputModel(
            name,
            recipeType, category,
            brewRatio, brewVolume, additionalDripTime,
            dilutionVolume, dilutionMode, dilutionTemperature, 
            bypassVolume, bypassMode, bypassTemperature,
            GetBloomInput(input.bloomInput),
            GetTurbulenceInput(input.bloomToTurbulenceDelayInput, input.turbulcenceInput),
            GetDevelopementInput(input.turbulenceToDevelopementDelay, input.developementInput)
        );
    }

    private static AdvancedRecipePhaseInputModel GetBloomInput(BloomingInputViewModel input)
    {
        var temperature = input.Temperature.Temperature;
        var flow = double.Parse(input.Flow.Value);

        // Bloom is modelled as one pulse, with no gap and no delay before it.
        return new AdvancedRecipePhaseInputModel(
            input.Water.Volume,
            temperature,
            flow,
            1,
            0.0,
            0.0
        );
    }
    
    private static AdvancedRecipePhaseInputModel GetTurbulenceInput(DelayInputViewModel bloomToTubulenceDelay, TurbulenceInputViewModel input)
    {
        // Returns null without reading any field, so a disabled phase never throws on invalid
        // text.
        if (!input.IsEnabled)
            return null;

        var temperature = input.Temperature.Temperature;
        var flow = double.Parse(input.Flow.Value);
        // Casting the parsed double truncates toward zero: "2.5" gives 2 pulses.
        var pulses = (int)double.Parse(input.Pulse.Value);
        var delayTime = double.Parse(input.DelayTime.Value);
        // The delay between bloom and turbulence travels with the turbulence phase as its
        // preceding delay.
        var bloomToTubulenceDelayTime = double.Parse(bloomToTubulenceDelay.Delay.Value);

        return new AdvancedRecipePhaseInputModel(
            input.Water.Volume,
            temperature,
            flow,
            pulses,
            delayTime,
            bloomToTubulenceDelayTime
        );
    }
    
    private static AdvancedRecipePhaseInputModel GetDevelopementInput(DelayInputViewModel turbulenceToDevelopementDelay, DevelopementInputViewModel input)
    {
        // Same null rule as turbulence. The turbulence-to-development delay is stored on this
        // phase.
        if (!input.IsEnabled)
            return null;
        
        // Volume is taken straight from the view model rather than derived from the other phases.
        var volume = input.Water.Volume;
        var temperature = input.Temperature.Temperature;
        var flow = double.Parse(input.Flow.Value);
        var pulses = (int) double.Parse(input.Pulse.Value);
        var delayTime = double.Parse(input.DelayTime.Value);
        var turbulenceToDevelopementDelayTime = double.Parse(turbulenceToDevelopementDelay.Delay.Value);

        return new AdvancedRecipePhaseInputModel(
            volume, temperature, flow, pulses, 
            delayTime, turbulenceToDevelopementDelayTime
            );
    }
}
