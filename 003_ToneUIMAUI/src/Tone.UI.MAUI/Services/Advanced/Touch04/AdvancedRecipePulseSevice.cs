/*
 * Extends the shared pulse builder with a dilution or bypass water volume, added as a water pulse
 * before or after the phases, or marked on the delays during them. The phase pulses themselves
 * come from the base builders unchanged.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.UI.MAUI.Models.Advanced;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;

namespace Tone.UI.MAUI.Services.Advanced.Touch04;

public class Touch04AdvancedRecipePulseSevice : AdvancedRecipePulseSevice
{
    /// <summary>
    /// Fixed flow for water pulses. Pulse time is volume divided by this flow, so 80 gives 80 / 16
    /// = 5.
    /// </summary>
    private readonly double dilutionBypassFlow = 16.0;
    
    public List<AdvancedPulseModel> GeneratePulseList(AdvancedRecipePulseServiceInput input, double dilutionBypassVolume, DilutionModes dilutionBypassMode)
    {
        mPulses = new List<AdvancedPulseModel>();

        // mDelayType persists on the instance, so it is reset here before the mode check. The base
        // GeneratePulseList does not reset it.
        mDelayType = AdvancedRecipePulseType.delay;
        
        // A zero volume adds no water pulse and leaves the delays plain in every mode.
        if (dilutionBypassVolume != 0.0 && dilutionBypassMode == DilutionModes.before)
        {
            mPulses.Add(new VolumePulseModel(dilutionBypassVolume / dilutionBypassFlow, dilutionBypassFlow, AdvancedRecipePulseType.water));
        }
        else if (dilutionBypassVolume != 0.0 && dilutionBypassMode == DilutionModes.during)
        {
            // In during mode no water pulse is added. Instead, every delay pulse from the phase
            // builders, both transition and inter-pulse, is marked as a water delay.
            mDelayType= AdvancedRecipePulseType.delayWater;
        }

        CreateBloomPulses(input.bloomInput);
        
        if (input.turbulcenceInput.IsEnabled)
        {
            CreateTurbulencePulses(input.bloomToTurbulenceDelayInput, input.turbulcenceInput);
        }

        if (input.developementInput.IsEnabled)
        {
            CreateDevelopmentPulses(input.turbulenceToDevelopementDelay, input.developementInput);
        }
        
        // In after mode the water pulse goes behind the last phase pulse.
        if (dilutionBypassVolume != 0.0 && dilutionBypassMode == DilutionModes.after)
        {
            mPulses.Add(new VolumePulseModel(dilutionBypassVolume / dilutionBypassFlow, dilutionBypassFlow, AdvancedRecipePulseType.water));
        }

        return mPulses;
    }
}
