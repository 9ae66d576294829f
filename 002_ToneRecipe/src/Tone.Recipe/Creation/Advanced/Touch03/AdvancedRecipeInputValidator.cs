/*
 * Checks Touch03 advanced input before points are built. The name goes to the shared name check,
 * and each present phase must give a pulse time of at least MinPulseTime seconds. Checks run in
 * the order name, bloom, turbulence, development, and the first failure throws a plain Exception
 * naming the phase. These pulse-time formulas match the data point creator's, so the two must
 * change together.
 */
using Tone.Recipe.Services;
using Tone.Recipe.Values.Touch03;

namespace Tone.Recipe.Creation.Advanced.Touch03;

public class AdvancedRecipeInputValidator
{
    private AdvancedRecipeValueManager mValueManager = new AdvancedRecipeValueManager();

    public void ValidateInput(AdvancedRecipeInputModel input)
    {
        NameInputValidationService.ValidateNameInput(input.Name);

        // There is no null check here, so a null bloom input throws a NullReferenceException when
        // its Volume is read.
        ValidateBloomInput(input.BloomInput);

        if (input.TurbulenceInput != null)
        {
            ValidateTurbulenceInput(input.TurbulenceInput);
        }

        if (input.DevelopementInput != null)
        {
            ValidateDevelopementInput(input.DevelopementInput);
        }
    }

    private void ValidateRecipeName(string fileName)
    {
        if(fileName == null || fileName == string.Empty)
        {
            throw new Exception("enter a recipe name");
        }

        if (fileName.Any(ch => !char.IsLetterOrDigit(ch)))
        {
            throw new Exception("invalid recipe name");
        }
    }

    private void ValidateBloomInput(AdvancedRecipePhaseInputModel bloomInput)
    {
        // With zero flow and a positive volume the quotient is infinity, so this check passes.
        if (bloomInput.Volume / bloomInput.Flow < mValueManager.MinPulseTime)
        {
            throw new Exception($"Blooming input is invalid, pulse time must be at least {mValueManager.MinPulseTime}s");
        }
    }

    private void ValidateTurbulenceInput(AdvancedRecipePhaseInputModel turbulenceInput)
    {
        // Volume 60, flow 4 and 3 pulses give 5 s per pulse. With zero pulses and positive volume
        // and flow the quotient is infinity, so the check passes and the builder adds only the
        // phase-delay point.
        if ((turbulenceInput.Volume / turbulenceInput.Flow) / turbulenceInput.Pulses < mValueManager.MinPulseTime)
        {
            throw new Exception($"Turbulence input is invalid, pulse time must be at least {mValueManager.MinPulseTime}s");
        }
    }

    private void ValidateDevelopementInput(AdvancedRecipePhaseInputModel developementInput)
    {
        if ((developementInput.Volume / developementInput.Flow) / developementInput.Pulses < mValueManager.MinPulseTime)
        {
            throw new Exception($"Developement input is invalid, pulse time must be at least {mValueManager.MinPulseTime}s");
        }
    }
}
