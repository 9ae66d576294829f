/*
 * Bundles the inputs for the five advanced-recipe stages, in field order: bloom, delay,
 * turbulence, delay, then development.
 */
using Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

namespace Tone.UI.MAUI.Services.Advanced;

public struct AdvancedRecipePulseServiceInput
{
    public BloomingInputViewModel bloomInput;
    public DelayInputViewModel bloomToTurbulenceDelayInput;
    public TurbulenceInputViewModel turbulcenceInput;
    public DelayInputViewModel turbulenceToDevelopementDelay;
    public DevelopementInputViewModel developementInput;
}
