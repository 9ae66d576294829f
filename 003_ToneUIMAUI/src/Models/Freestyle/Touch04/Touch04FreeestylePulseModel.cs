/*
 * Adds to the freestyle pulse a constructor that sets brewing or water, and a copy constructor
 * that keeps it.
 */
namespace Tone.UI.MAUI.Models.Freestyle.Touch04
{
    public class Touch04FreeestylePulseModel : FreeestylePulseModel
    {
        /// <summary>
        /// Set after the base constructor, which starts every pulse as brewing.
        /// </summary>
        public Touch04FreeestylePulseModel(bool isBrewing, double volume, double temperature, double flow, double delay) : base(volume, temperature, flow, delay)
        {
            IsBrewing = isBrewing;
        }

        public Touch04FreeestylePulseModel(Touch04FreeestylePulseModel model) : base(model)
        {
        }
    }
}
