/*
 * Turns checked advanced input into an ordered array of Touch03 data points: one bloom point, then
 * an optional turbulence block and an optional development block. Each block starts with a
 * phase-delay point that has zero flow and temperature. It then alternates pulse points with pause
 * points, so pauses fall only between pulses. The private helpers append to a list field that
 * CreateDatapoints resets first, so they must only run inside that call.
 */
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Creation.Advanced.Touch03;

public class AdvancedRecipeDatapointCreator
{
    /// <summary>
    /// The helpers share this list, and each CreateDatapoints call replaces it, so one instance
    /// should not serve two calls at once.
    /// </summary>
    private List<Touch03DataPoint> dataPoints;

    public Touch03DataPoint[] CreateDatapoints(AdvancedRecipeInputModel input)
    {
        dataPoints = new List<Touch03DataPoint>();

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
        // Bloom is one pulse lasting volume over flow: a volume of 40 at flow 4 gives 10.
        double duration = bloomInput.Volume / bloomInput.Flow;

        dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(duration, bloomInput.Flow, bloomInput.Temperature, "bloom"));
    }

    private void CreateTurbulenceDatapoints(AdvancedRecipePhaseInputModel turbulenceInput)
    {
        // Volume 60, flow 4 and 3 pulses give 5 per pulse. The block is then phase delay, pulse,
        // pause, pulse, pause, pulse: six points, or 2 × Pulses in general.
        double pulseDuration = turbulenceInput.Volume / turbulenceInput.Flow / turbulenceInput.Pulses;

        dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(turbulenceInput.PhaseDelay, 0, 0, "turbulence"));

        for (int i = 0; i < turbulenceInput.Pulses; i++)
        {
            dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(pulseDuration, turbulenceInput.Flow, turbulenceInput.Temperature, "turbulence"));

            // This leaves out the pause after the last pulse.
            if (i < turbulenceInput.Pulses - 1)
            {
                dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(turbulenceInput.DelayTime, 0, 0, "turbulence"));
            }
        }
    }

    private void CreateDevelopementDatapoints(AdvancedRecipePhaseInputModel developementInput)
    {
        // Same layout as the turbulence block, with each point labelled extraction.
        double pulseDuration = developementInput.Volume / developementInput.Flow / developementInput.Pulses;

        dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(developementInput.PhaseDelay, 0, 0, "extraction"));

        for (int i = 0; i < developementInput.Pulses; i++)
        {
            dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(pulseDuration, developementInput.Flow, developementInput.Temperature, "extraction"));

            if (i < developementInput.Pulses - 1)
            {
                dataPoints.Add(Touch03DataPointCreator.CreateDataPoint(developementInput.DelayTime, 0, 0, "extraction"));
            }
        }
    }
}
