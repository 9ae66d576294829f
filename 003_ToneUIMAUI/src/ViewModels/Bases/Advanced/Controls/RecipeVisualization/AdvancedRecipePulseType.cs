/*
 * Pulse kinds for the advanced recipe visualization: three brewing stages, delay, water, and water
 * delay.
 */
using System.Runtime.CompilerServices;
using Tone.UI.MAUI.Models;
using Tone.UI.MAUI.Services.Advanced;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization;

public enum AdvancedRecipePulseType
{
    bloom,
    turbulence,
    developement,
    delay,
    water,
    delayWater
}
