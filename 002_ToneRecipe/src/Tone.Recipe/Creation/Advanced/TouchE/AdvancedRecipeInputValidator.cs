/*
 * Checks TouchE advanced input in the order name, energy limit, pressure profile, turbulence
 * timing, and the first failure throws a plain Exception.
 */
using Tone.Recipe.Services;

namespace Tone.Recipe.Creation.Advanced.TouchE;

public class AdvancedRecipeInputValidator
{
    public void ValidateInput(AdvancedRecipeInputModel input)
    {
        NameInputValidationService.ValidateNameInput(input.Name);

        ValidateEnergyConsumption(input);
        ValidatePressureProfile(input);
        ValidateTurbulenceTiming(input);
    }

    /// <summary>
    /// Both limits are strict: flow 8 at 366 K passes, while flow 8.1 at 365.2 K throws.
    /// </summary>
    private void ValidateEnergyConsumption(AdvancedRecipeInputModel input)
    {
        // 8ml 92°C
        if(input.PreinfusionFlow > 8 && input.BrewTemperature > 365.15)
        {
            throw new Exception("Temperature can not be higher than 92°C with a Preinfusion Flow greater than 8ml/s");
        }
    }

    /// <summary>
    /// Turbulence 9 with development 6 passes. Development 10 throws for being higher, and
    /// development 4 throws because the gap of 5 exceeds 4. Equal pressures pass.
    /// </summary>
    private void ValidatePressureProfile(AdvancedRecipeInputModel input)
    {
        if (input.DevelopmentPressure > input.TurbulencePressure)
        {
            throw new Exception("Development Pressure can not be higher than Turbulence Pressure");
        }

        if(input.TurbulencePressure - input.DevelopmentPressure > 4)
        {
			throw new Exception("Pressure difference of turbulence and development can not be greater than 4bar");
		}
    }

	/// <summary>
	/// Equal times throw, because the transition must be strictly shorter than the phase.
	/// </summary>
	private void ValidateTurbulenceTiming(AdvancedRecipeInputModel input)
	{
		if (input.TurbulenceTransitionTime >= input.TurbulencePhaseTime)
		{
			throw new Exception("Turbulence Phase time must be higher than Turbulence Transition Time");
		}
	}
}
