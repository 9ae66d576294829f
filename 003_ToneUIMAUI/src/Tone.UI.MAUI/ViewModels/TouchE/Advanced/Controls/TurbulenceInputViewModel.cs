/*
 * Keeps the three turbulence-phase inputs: pressure in bar, and transition time and phase time in
 * seconds, each shown with one decimal place from the constructor values. Each input has its own
 * InputChanged handler. The handler parses the text only after NumericInputValidator accepts it as
 * positive, compares it with inclusive limits from the shared AdvancedRecipeValueManager and
 * writes the outcome to that input's IsInputValid. IsValid requires all three flags, and the Get
 * methods parse the current text back to doubles for the menu that builds the recipe.
 */
using Tone.Recipe.Values.TouchE;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.TouchE.Advanced.Controls
{
	public class TurbulenceInputViewModel : BaseViewModel
	{
		private readonly AdvancedRecipeValueManager mValueManager;

		private RecipeValueInputViewModel _pressure;

		/// <summary>
		/// All three must pass; one failed field makes the whole turbulence section invalid.
		/// </summary>
		public bool IsValid => Pressure.IsInputValid && TransitionTime.IsInputValid && PhaseTime.IsInputValid;

		public RecipeValueInputViewModel Pressure
		{
			get { return _pressure; }
			set
			{
				if (Equals(_pressure, value))
				{
					return;
				}

				_pressure = value;
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged();
			}
		}

		private RecipeValueInputViewModel _transitionTime;

		public RecipeValueInputViewModel TransitionTime
		{
			get { return _transitionTime; }
			set
			{
				if (Equals(_transitionTime, value))
				{
					return;
				}

				_transitionTime = value;
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged();
			}
		}

		private RecipeValueInputViewModel _phaseTime;

		public RecipeValueInputViewModel PhaseTime
		{
			get { return _phaseTime; }
			set
			{
				if (Equals(_phaseTime, value))
				{
					return;
				}

				_phaseTime = value;
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged();
			}
		}


		public TurbulenceInputViewModel(AdvancedRecipeValueManager advancedValueManager, double turbulencePressure, double transitionTime, double phaseTime)
		{
			mValueManager = advancedValueManager;
			Pressure = new RecipeValueInputViewModel();
			Pressure.Unit = "bar";
			Pressure.MaxLength = 4;
			// With the menu's default of 9, the ".0" format yields "9.0".
			Pressure.Value = turbulencePressure.ToString(".0");
			Pressure.InputChanged += ValidatePressureInput;

			TransitionTime = new RecipeValueInputViewModel();
			TransitionTime.Unit = "s";
			TransitionTime.MaxLength = 4;
			TransitionTime.Value = transitionTime.ToString(".0");
			TransitionTime.InputChanged += ValidateTransitionTimeInput;

			PhaseTime = new RecipeValueInputViewModel();
			PhaseTime.Unit = "s";
			PhaseTime.MaxLength = 4;
			// A phase time of 10 becomes "10.0", four characters, equal to MaxLength.
			PhaseTime.Value = phaseTime.ToString(".0");
			PhaseTime.InputChanged += ValidatePhaseTimeInput;
		}

		public double GetPressure()
		{
			return double.Parse(Pressure.Value);
		}
		public double GetTransitionTime()
		{
			return double.Parse(TransitionTime.Value);
		}
		public double GetPhaseTime()
		{
			return double.Parse(PhaseTime.Value);
		}

		private void ValidatePressureInput()
		{
			var isValid = false;
			// The && stops before double.Parse when IsPositivNumeric rejects the text.
			if (NumericInputValidator.IsPositivNumeric(Pressure.Value) && IsPressureValid(double.Parse(Pressure.Value)))
			{
				isValid = true;
			}

			Pressure.IsInputValid = isValid;
		}

		private bool IsPressureValid(double pressure)
		{
			bool isValid = false;
			if (pressure <= mValueManager.MaxTurbulencePressure && pressure >= mValueManager.MinTurbulencePressure)
			{
				isValid = true;
			}

			return isValid;
		}

		private void ValidateTransitionTimeInput()
		{
			var isValid = false;
			if (NumericInputValidator.IsPositivNumeric(TransitionTime.Value) && IsTransitionTimeValid(double.Parse(TransitionTime.Value)))
			{
				isValid = true;
			}

			TransitionTime.IsInputValid = isValid;
		}


		private bool IsTransitionTimeValid(double transitionTime)
		{
			bool isValid = false;
			// Uses the same MaxTransitionTime and MinTransitionTime as the development input, so
			// both transition fields are held to one range.
			if (transitionTime <= mValueManager.MaxTransitionTime && transitionTime >= mValueManager.MinTransitionTime)
			{
				isValid = true;
			}

			return isValid;
		}

		private void ValidatePhaseTimeInput()
		{
			var isValid = false;
			if (NumericInputValidator.IsPositivNumeric(PhaseTime.Value) && IsPhaseTimeValid(double.Parse(PhaseTime.Value)))
			{
				isValid = true;
			}

			// The flag is written on every check, so an input that failed turns valid again once
			// corrected.
			PhaseTime.IsInputValid = isValid;
		}

		private bool IsPhaseTimeValid(double phaseTime)
		{
			bool isValid = false;
			// Inclusive on both ends, like the other range checks.
			if (phaseTime <= mValueManager.MaxPhaseTime && phaseTime >= mValueManager.MinPhaseTime)
			{
				isValid = true;
			}

			return isValid;
		}
	}
}
