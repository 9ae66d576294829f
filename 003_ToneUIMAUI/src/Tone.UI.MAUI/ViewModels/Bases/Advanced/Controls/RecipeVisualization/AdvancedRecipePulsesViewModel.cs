/*
 * Holds the pulse view models that visualise an advanced recipe and rebuilds them from pulse
 * models. Update sums the pulse times and counts the pulses. It then creates one view model per
 * model, in order, and passes both totals to each. The value manager is handed to each volume
 * pulse, which uses it for its height.
 */
using System.Collections.ObjectModel;
using Tone.UI.MAUI.Models.Advanced;
using Tone.Recipe.Values;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls.RecipeVisualization
{
    public class AdvancedRecipePulsesViewModel : BaseViewModel
    {
        private AdvancedRecipeValueManagerBase mValueManager;
        private ObservableCollection<AdvancedPulseViewModel> pulses;
        public ObservableCollection<AdvancedPulseViewModel> Pulses
        {
            get => pulses;
            set
            {
                if (Equals(Pulses, value))
                {
                    return;
                }
                pulses = value;
                OnPropertyChanged();
            }
        }

        public AdvancedRecipePulsesViewModel(AdvancedRecipeValueManagerBase valueManager)
        {
            mValueManager = valueManager;
        }

        public void Update(List<AdvancedPulseModel> pulseModels)
        {
            // An empty list gives a total time of 0, a count of 0 and an empty Pulses collection.
            var totalTime = CalculateTotalTime(pulseModels);
            var nPulses = CalculateTotalPulses(pulseModels);

            // Assigning a new collection raises PropertyChanged for Pulses before the collection
            // is filled; the later Adds are reported through the collection's own change events.
            Pulses = new ObservableCollection<AdvancedPulseViewModel>();
            foreach (var pulse in pulseModels)
            {
                // Both delay and delayWater become DelayPulseViewModel. Every other type is cast
                // to VolumePulseModel, and a model of any other class throws InvalidCastException.
                if (pulse.Type == AdvancedRecipePulseType.delay || pulse.Type == AdvancedRecipePulseType.delayWater)
                {
                    Pulses.Add(new DelayPulseViewModel(totalTime, nPulses, pulse.PulseTime, pulse.Type));
                }
                else
                {
                    var p = (VolumePulseModel)pulse;
                    Pulses.Add(new VolumePulseViewModel(mValueManager, totalTime, nPulses, p.PulseTime, p.Flow, p.Type));
                }
            }
        }

        private double CalculateTotalTime(List<AdvancedPulseModel> pulses)
        {
            var totalTime = 0.0;

            foreach (var pulse in pulses)
            {
                totalTime += pulse.PulseTime;
            }

            return totalTime;
        }

        private int CalculateTotalPulses(List<AdvancedPulseModel> pulses)
        {
            return pulses.Count();
        }
    }
}
