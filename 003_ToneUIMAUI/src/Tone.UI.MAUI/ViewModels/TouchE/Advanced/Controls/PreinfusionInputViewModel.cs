/*
 * Keeps the preinfusion flow (g/s) and pressure (bar) inputs, each seeded from the constructor
 * values with one decimal place and revalidated by its own handler whenever it raises
 * InputChanged. A handler parses the text only after NumericInputValidator accepts it as positive.
 * It then checks the number against inclusive limits from the shared AdvancedRecipeValueManager
 * and stores the outcome in that input's IsInputValid. IsValid is true only when both flags are.
 * GetFlow and GetPressure parse the current text for recipe creation.
 */
using Tone.Recipe.Values.TouchE;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.TouchE.Advanced.Controls
{
	public class PreinfusionInputViewModel : BaseViewModel
	{
		private readonly AdvancedRecipeValueManager mValueManager;

		private RecipeValueInputViewModel _flow;

		public bool IsValid => Flow.IsInputValid && Pressure.IsInputValid;

		public RecipeValueInputViewModel Flow
		{
			get { return _flow; }
			set
			{
				if (Equals(_flow, value))
				{
					return;
				}

				_flow = value;
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged();
			}
		}

		private RecipeValueInputViewModel _pressure;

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


		public PreinfusionInputViewModel(AdvancedRecipeValueManager advancedValueManager, double preinfusionFlow, double preinfusionPressure)
		{
			mValueManager = advancedValueManager;
			Flow = new RecipeValueInputViewModel();
			Flow.Unit = "g/s";
			// MaxLength is 3 here against 4 for pressure; the seeded text "8.0" from the menu's
			// default flow of 8 is three characters.
			Flow.MaxLength = 3;
			Flow.Value = preinfusionFlow.ToString(".0");
			Flow.InputChanged += ValidateFlowInput;
			Pressure = new RecipeValueInputViewModel();
			Pressure.Unit = "bar";
			Pressure.MaxLength = 4;
			Pressure.Value = preinfusionPressure.ToString(".0");
			Pressure.InputChanged += ValidatePressureInput;

		}

		public double GetFlow()
		{
			return double.Parse(Flow.Value); 
		}
		public double GetPressure()
		{
			return double.Parse(Pressure.Value);
		}

		private void ValidateFlowInput()
		{
			var isValid = false;
			// double.Parse runs only when IsPositivNumeric has already accepted the text.
			if (NumericInputValidator.IsPositivNumeric(Flow.Value) && IsFlowValid(double.Parse(Flow.Value)))
			{
				isValid = true;
			}

			Flow.IsInputValid = isValid;
		}

		private bool IsFlowValid(double flow)
		{
			bool isValid = false;
			// Inclusive range: a flow equal to MinFlow or MaxFlow passes.
			if (flow <= mValueManager.MaxFlow && flow >= mValueManager.MinFlow)
			{
				isValid = true;
			}

			return isValid;
		}

		private void ValidatePressureInput()
		{
			var isValid = false;
			if (NumericInputValidator.IsPositivNumeric(Pressure.Value) && IsPressureValid(double.Parse(Pressure.Value)))
			{
				isValid = true;
			}

			Pressure.IsInputValid = isValid;
		}

		private bool IsPressureValid(double pressure)
		{
			bool isValid = false;
			// Uses the manager's preinfusion limits, not the development or turbulence pressure
			// limits.
			if (pressure <= mValueManager.MaxPreinfusionPressure && pressure >= mValueManager.MinPreinfusionPressure)
			{
				isValid = true;
			}

			return isValid;
		}
	}
}
