/*
 * Turns checked advanced input into an ordered array of Touch04 data points labelled with
 * RecipePhases members: one bloom point, then optional turbulence and development blocks. Each
 * block starts with a phase-delay point of zero flow and temperature, then alternates pulses with
 * pauses, so pauses fall only between pulses. The helpers append to a list field that
 * CreateDatapoints resets first, so they must only run inside that call.
 */
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Advanced.Touch04;

public class AdvancedRecipeDatapointCreator
{
    /// <summary>
    /// The helpers share this list, and each call replaces it, so one instance should not serve two
    /// calls at once.
    /// </summary>
    private List<Touch04DataPoint> dataPoints;

    public Touch04DataPoint[] CreateDatapoints(AdvancedRecipeInputModel input)
    {
        dataPoints = new List<Touch04DataPoint>();

        AddBloomDatapoints(input.BloomInput);

        if(input.TurbulenceInput != null)
        {
            CreateTurbulenceDatapoints(input.TurbulenceInput);
        }
        
        if(input.DevelopementInput != null)
        {
            CreateDevelopementDatapoints(input.DevelopementInput);
        }

        return dataPoints.ToArray();
    }

    private void AddBloomDatapoints(AdvancedRecipePhaseInputModel bloomInput)
    {
        // A volume of 40 at flow 4 gives a single bloom pulse of 10.
        double duration = bloomInput.Volume / bloomInput.Flow;

        dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(duration, bloomInput.Flow, bloomInput.Temperature, RecipePhases.bloom));
    }

    private void CreateTurbulenceDatapoints(AdvancedRecipePhaseInputModel turbulenceInput)
    {
        // Volume 60, flow 4 and 3 pulses give 5 per pulse, and the block holds six points: phase
        // delay, then pulse and pause twice, then a last pulse.
        double pulseDuration = turbulenceInput.Volume / turbulenceInput.Flow / turbulenceInput.Pulses;

        dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(turbulenceInput.PhaseDelay, 0, 0, RecipePhases.turbulence));

        for (int i = 0; i < turbulenceInput.Pulses; i++)
        {
            dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(pulseDuration, turbulenceInput.Flow, turbulenceInput.Temperature, RecipePhases.turbulence));

            // This leaves out the pause after the last pulse.
            if (i < turbulenceInput.Pulses - 1)
            {
                dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(turbulenceInput.DelayTime, 0, 0,RecipePhases.turbulence));
            }
        }
    }

    private void CreateDevelopementDatapoints(AdvancedRecipePhaseInputModel developementInput)
    {
        // Same layout as turbulence, with each point labelled development.
        double pulseDuration = developementInput.Volume / developementInput.Flow / developementInput.Pulses;

        dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(developementInput.PhaseDelay, 0, 0, RecipePhases.development));

        for (int i = 0; i < developementInput.Pulses; i++)
        {
            dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(pulseDuration, developementInput.Flow, developementInput.Temperature, RecipePhases.development));

            if (i < developementInput.Pulses - 1)
            {
                dataPoints.Add(Touch04DataPointCreator.CreateDataPoint(developementInput.DelayTime, 0, 0, RecipePhases.development));
            }
        }
    }
}
