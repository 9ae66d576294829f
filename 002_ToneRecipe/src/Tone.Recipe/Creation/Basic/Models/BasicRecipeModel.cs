/*
 * Mutable holders for a basic recipe: three phases, a total volume, a vessel type and a per-liter
 * product amount. Each phase property starts as a new RecipePhaseModel, so it is not null unless a
 * caller assigns null.
 */
namespace Tone.Recipe.Creation.Basic.Models;

public class BasicRecipeModel
{
    public RecipePhaseModel Bloom { get; set; } = new RecipePhaseModel();

    public RecipePhaseModel Turbulence { get; set; } = new RecipePhaseModel();

    public RecipePhaseModel Development { get; set; } = new RecipePhaseModel();

    public double TotalVolume { get; set; }

    public Tone.Recipe.Models.VesselTypes VesselType { get; set; }

    public int RecipeProductPerLiter { get; set; }
}

/// <summary>
/// Plain settings for one phase, all zero until set.
/// </summary>
public class RecipePhaseModel
{
    public double WaterRatio { get; set; }

    public double Flow { get; set; }

    public double Temperature { get; set; }

    public int NumberOfPulses { get; set; }

    public double PulseDuration { get; set; }

    public double PulseDelay { get; set; }

    public double PhaseDelay { get; set; }

    public double Volume { get; set; }
}
