/*
 * A pulse view model whose height follows its flow: Height = mTotalHeight / MaxFlow * Flow, e.g.
 * 200 / 10 * 4 = 80.
 */
using Tone.Recipe.Values;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization
{
    public class VolumePulseViewModel : AdvancedPulseViewModel
    {
        private double mFlow;
        private AdvancedRecipeValueManagerBase mValueManager;
        public double Flow
        {
            get => mFlow;
            set
            {
                if (mFlow == value)
                {
                    return;
                }
                mFlow = value;
                OnPropertyChanged();
                UpdateHeight();
            }
        }

        public VolumePulseViewModel(AdvancedRecipeValueManagerBase valueManager, double totalTime, int nPulses, double pulseTime, double flow, AdvancedRecipePulseType pulseType)
            : base(totalTime, nPulses, pulseTime, pulseType, 230)
        {
            // mValueManager must be set before Flow, because the Flow setter calls UpdateHeight,
            // which reads MaxFlow. A flow of 0 equals the field's initial value, so the setter
            // returns early and this class does not set Height.
            mValueManager = valueManager;
            Flow = flow;
        }

        private void UpdateHeight()
        {
            Height = mTotalHeight / mValueManager.MaxFlow * Flow;
        }
    }
}
