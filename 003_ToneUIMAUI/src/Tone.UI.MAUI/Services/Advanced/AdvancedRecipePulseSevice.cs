/*
 * Turns the phases entered on the advanced recipe screens into an ordered list of pulse models:
 * volume pulses, each with a duration, a flow and a phase type, separated by delay pulses.
 * GeneratePulseList replaces the shared mPulses list and then calls the phase builders in a fixed
 * order. Bloom is always built; turbulence and development are built only when enabled, and each
 * builder appends to mPulses. Each pulsed phase opens with a transition delay, then splits its
 * phase time into equal pulses with a fixed gap between them. Subclasses reuse these builders and
 * mDelayType to add water pulses or to change the kind of delay pulse.
 */
using Tone.UI.MAUI.Models.Advanced;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;

namespace Tone.UI.MAUI.Services.Advanced;

public class AdvancedRecipePulseSevice
{
    /// <summary>
    /// Kind given to every delay pulse the builders add. It is an instance field, so a value set by
    /// a subclass stays in effect for later calls on the same object until it is reset.
    /// </summary>
    protected AdvancedRecipePulseType mDelayType = AdvancedRecipePulseType.delay;

    /// <summary>
    /// Output list shared by all builders. It is replaced at the start of each GeneratePulseList
    /// call, so the next call does not change a list that was returned earlier.
    /// </summary>
    protected List<AdvancedPulseModel> mPulses;

    public List<AdvancedPulseModel> GeneratePulseList(AdvancedRecipePulseServiceInput input)
    {
        mPulses = new List<AdvancedPulseModel>();

        CreateBloomPulses(input.bloomInput);
        
        if (input.turbulcenceInput.IsEnabled)
        {
            CreateTurbulencePulses(input.bloomToTurbulenceDelayInput, input.turbulcenceInput);
        }

        if (input.developementInput.IsEnabled)
        {
            CreateDevelopmentPulses(input.turbulenceToDevelopementDelay, input.developementInput);
        }

        return mPulses;
    }

    protected void CreateBloomPulses(BloomingInputViewModel bloomInput)
    {
        var time = bloomInput.Time;
        // double.Parse uses the current culture and throws on null or non-numeric Flow text, which
        // aborts the whole list build.
        var flow = double.Parse(bloomInput.Flow.Value);
        
        mPulses.Add(new VolumePulseModel(time, flow, AdvancedRecipePulseType.bloom));
    }

    protected void CreateTurbulencePulses(DelayInputViewModel bloomToTurbulenceDelayInput, TurbulenceInputViewModel turbulcenceInput)
    {
        var bloomToTurbulenceDelay = double.Parse(bloomToTurbulenceDelayInput.Delay.Value);
        
        // The transition delay comes first, so an enabled turbulence phase always starts with a
        // delay pulse, even when that delay is 0.
        mPulses.Add(new DelayPulseModel(bloomToTurbulenceDelay, mDelayType));

        var pulseInfo = GetPulseInfo(turbulcenceInput);
        
        for (int i = 0; i < pulseInfo.Pulses; i++)
        {
            mPulses.Add(new VolumePulseModel(pulseInfo.PulseTime, pulseInfo.PulseFlow, AdvancedRecipePulseType.turbulence));
            
            // Delays go only between pulses, never after the last one: 3 pulses give pulse, delay,
            // pulse, delay, pulse.
            if (i < pulseInfo.Pulses - 1)
                mPulses.Add(new DelayPulseModel(pulseInfo.PulseDelay, mDelayType));
        }
    }

    protected PulseInfo GetPulseInfo(TurbulenceInputViewModel turbulcenceInput)
    {
        // The cast truncates a fractional count, so "2.7" becomes 2 pulses.
        var nPulses = (int) double.Parse(turbulcenceInput.Pulse.Value);
        var delayTime = double.Parse(turbulcenceInput.DelayTime.Value);
        // The gaps are taken out of the phase time before it is split: Time 40, 3 pulses and delay
        // 5 give (40 - 2*5) / 3 = 10 per pulse. With a count of 0, the double division gives an
        // infinite or NaN time, and the caller's loop adds no volume pulses.
        var pulseTime = (turbulcenceInput.Time - (nPulses - 1) * delayTime) / nPulses;
        var pulseFlow = double.Parse(turbulcenceInput.Flow.Value);

        return new PulseInfo(nPulses, pulseTime, pulseFlow, delayTime);
    }
        
    protected void CreateDevelopmentPulses(DelayInputViewModel turbulenceToDevelopementDelayInput, DevelopementInputViewModel developementInput)
    {
        var turbulenceToDevelopementDelay = double.Parse(turbulenceToDevelopementDelayInput.Delay.Value);
        
        // The turbulence-to-development delay always opens this phase, even if turbulence was
        // skipped.
        mPulses.Add(new DelayPulseModel(turbulenceToDevelopementDelay, mDelayType));

        var pulseInfo = GetPulseInfo(developementInput);
        
        for (int i = 0; i < pulseInfo.Pulses; i++)
        {
            mPulses.Add(new VolumePulseModel(pulseInfo.PulseTime, pulseInfo.PulseFlow, AdvancedRecipePulseType.developement));
            
            if (i < pulseInfo.Pulses - 1)
                mPulses.Add(new DelayPulseModel(pulseInfo.PulseDelay, mDelayType));
        }
    }
    
    /// <summary>
    /// Same arithmetic as the turbulence overload. The compiler picks the overload from the
    /// argument's view model type.
    /// </summary>
    protected PulseInfo GetPulseInfo(DevelopementInputViewModel developementInput)
    {
        var nPulses = (int) double.Parse(developementInput.Pulse.Value);
        var delayTime = double.Parse(developementInput.DelayTime.Value);
        var pulseTime = (developementInput.Time - (nPulses - 1) * delayTime) / nPulses;
        var pulseFlow = double.Parse(developementInput.Flow.Value);

        return new PulseInfo(nPulses, pulseTime, pulseFlow, delayTime);
    }
    
    /// <summary>
    /// Immutable bundle of the derived per-pulse values. PulseDelay is the gap between pulses, not
    /// the transition delay before the phase.
    /// </summary>
    protected class PulseInfo
    {
        public int Pulses { get; private set; }
        public double PulseTime { get; private set; }
        public double PulseFlow { get; private set; }
        public double PulseDelay { get; private set; }

        public PulseInfo(int nPulses, double pulseTime, double pulseFlow, double pulseDelay)
        {
            Pulses = nPulses;
            PulseTime = pulseTime;
            PulseFlow = pulseFlow;
            PulseDelay = pulseDelay;
        }
    }
}
