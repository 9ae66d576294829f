/*
 * Checks freestyle Touch03 input in order: name, then total volume, then each pulse. It throws
 * System.Exception with a readable message at the first failure. All limits come from
 * AdvancedRecipeValueManager.
 */
using Tone.Recipe.Values.Touch03;
using Tone.Recipe.Services;

namespace Tone.Recipe.Creation.Freestyle.Touch03
{
    public class FreestyleRecipeInputValidator
    {
        AdvancedRecipeValueManager mValueManager = new AdvancedRecipeValueManager();

        public void ValidateInput(FreestyleRecipeInputModel input)
        {
            NameInputValidationService.ValidateNameInput(input.Name);
            ValidateTotalVolume(input);
            ValidatePulseInputs(input);
        }

        private void ValidateTotalVolume(FreestyleRecipeInputModel input)
        {
            // The total is the sum of pulse volumes, not TargetVolume. An empty pulse array sums
            // to 0, which is then compared with the minimum.
            double totalVolume = GetTotalVolume(input);

            // Both bounds are inclusive: a total equal to either limit passes.
            if (totalVolume > mValueManager.MaxVolume)
                throw new System.Exception($"Total volume can not be more than {mValueManager.MaxVolume}ml");

            if (totalVolume < mValueManager.MinVolume)
                throw new System.Exception($"Total volume can not be less than {mValueManager.MinVolume}ml");
        }

        private double GetTotalVolume(FreestyleRecipeInputModel input)
        {
            double totalVolume = 0;

            foreach (FreestylePulseInputModel pulse in input.FreestylePulseInputs)
                totalVolume += pulse.Volume;

            return totalVolume;
        }

        private void ValidatePulseInputs(FreestyleRecipeInputModel input)
        {
            for (int i = 0; i < input.FreestylePulseInputs.Length; i++)
            {
                // Zero flow makes the time Infinity, or NaN when the volume is also 0, and both
                // are rejected. Otherwise, for example, 30 at flow 10 gives 3, which must reach
                // MinPulseTime. Pulses are numbered from 1 in the message.
                var pulseTime = input.FreestylePulseInputs[i].Volume / input.FreestylePulseInputs[i].Flow;
                if (double.IsNaN(pulseTime) || double.IsInfinity(pulseTime) || pulseTime < mValueManager.MinPulseTime)
                    throw new System.Exception($"Pulse {i + 1} is invalid, pulse time must be at least {mValueManager.MinPulseTime}s");
            }
        }
    }
}
