/*
 * A pulse view model for delays whose height is the fixed delayPulseHeight, independent of any
 * flow. It passes the same base argument, 230, as volume pulses do.
 */
namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization
{
    public class DelayPulseViewModel : AdvancedPulseViewModel
    {
        public DelayPulseViewModel(double totalTime, int nPulses, double pulseTime, AdvancedRecipePulseType type) : base(totalTime, nPulses, pulseTime, type, 230)
        {
            Height = delayPulseHeight;
        }
    }
}
