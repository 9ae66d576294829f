/*
 * Drives the advanced recipe menu. It owns the brew, preinfusion, turbulence and development
 * inputs plus a save menu and an edit menu, and it switches between the main view and those menus.
 * Saving validates every input section and builds an AdvancedRecipeInputModel from their parsed
 * values, converting the temperature from Celsius to Kelvin. AdvancedRecipeCreator then makes the
 * recipe and the file manager stores it, with an overwrite offered when the name is taken. Loading
 * goes the other way: a recipe chosen in the edit menu is read from file, turned back into an
 * input model and written into the input fields.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Tone.Recipe.Creation.Advanced.TouchE;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Models.TouchE;
using Tone.Recipe.Services.TouchE;
using Tone.Recipe.Values.TouchE;
using Tone.UI.MAUI.Services.Converter;
using Tone.UI.MAUI.ViewModels.Bases.Advanced;
using Tone.UI.MAUI.ViewModels.TouchE.Advanced.Controls;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Interfaces;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Menus;


namespace Tone.UI.MAUI.ViewModels.TouchE.AdvancedMenu
{
	public class AdvancedMenuViewModel : MenuViewModel, IRecipeSaveMenuObserver
	{
		private readonly AdvancedRecipeCreator mRecipeCreator;
		private readonly AdvancedRecipeFileManger mFileManager;

		/// <summary>
		/// Starts true so the main inputs are shown before any sub-menu is opened.
		/// </summary>
		private bool _isMainMenuOpen = true;

		private BrewInputViewModel _brewInput;

		public bool IsMainMenuOpen
		{
			get
			{
				return _isMainMenuOpen;
			}
			set
			{
				if (_isMainMenuOpen == value)
				{
					return;
				}

				_isMainMenuOpen = value;
				OnPropertyChanged();
			}
		}

		public BrewInputViewModel BrewInput
		{
			get { return _brewInput; }
			set
			{
				if (Equals(_brewInput, value))
				{
					return;
				}

				_brewInput = value;
				OnPropertyChanged();
			}
		}

		private ClickButtonViewModel _editRecipeButton;

		public ClickButtonViewModel EditRecipeButton
		{
			get { return _editRecipeButton; }
			set
			{
				if (Equals(_editRecipeButton, value))
				{
					return;
				}

				_editRecipeButton = value;
				OnPropertyChanged();
			}
		}

		private SelectionButtonViewModel _saveRecipeButton;

		public SelectionButtonViewModel SaveRecipeButton
		{
			get { return _saveRecipeButton; }
			set
			{
				if (Equals(_saveRecipeButton, value))
				{
					return;
				}

				_saveRecipeButton = value;
				OnPropertyChanged();
			}
		}

		private PreinfusionInputViewModel _preinfusionInput;

		public PreinfusionInputViewModel PreinfusionInput
		{
			get { return _preinfusionInput; }
			set
			{
				if (Equals(_preinfusionInput, value))
				{
					return;
				}

				_preinfusionInput = value;
				OnPropertyChanged();
			}
		}

		private TurbulenceInputViewModel _turbulenceInput;

		public TurbulenceInputViewModel TurbulenceInput
		{
			get { return _turbulenceInput; }
			set
			{
				if (Equals(_turbulenceInput, value))
				{
					return;
				}

				_turbulenceInput = value;
				OnPropertyChanged();
			}
		}

		private DevelopmentInputViewModel _developmentInput;

		public DevelopmentInputViewModel DevelopmentInput
		{
			get { return _developmentInput; }
			set
			{
				if (Equals(_developmentInput, value))
				{
					return;
				}

				_developmentInput = value;
				OnPropertyChanged();
			}
		}

		private RecipeSaveMenuViewModel _recipeSaveMenu;

		public RecipeSaveMenuViewModel RecipeSaveMenu
		{
			get { return _recipeSaveMenu; }
			set
			{
				if (Equals(_recipeSaveMenu, value))
				{
					return;
				}

				_recipeSaveMenu = value;
				OnPropertyChanged();
			}
		}

		private AdvancedRecipeEditMenuViewModel _recipeEditMenu;

		public AdvancedRecipeEditMenuViewModel RecipeEditMenu
		{
			get { return _recipeEditMenu; }
			set
			{
				if (Equals(_recipeEditMenu, value))
				{
					return;
				}

				_recipeEditMenu = value;
				OnPropertyChanged();
			}
		}

		public AdvancedMenuViewModel(AdvancedRecipeFileManger fileManager, AdvancedRecipeCreator recipeCreator, AdvancedRecipeValueManager advancedValueManager, PathServiceBase pathService)
		{
			mFileManager = fileManager;
			mRecipeCreator = recipeCreator;

			BrewInput = new BrewInputViewModel(advancedValueManager);
			EditRecipeButton = new ClickButtonViewModel("edit\nrecipe");
			// Hides the main view first; LoadRecipe sets IsMainMenuOpen back to true after a
			// recipe is chosen.
			EditRecipeButton.Clicked += () =>
			{
				IsMainMenuOpen = false;
				RecipeEditMenu.Open();
			};

			SaveRecipeButton = new SelectionButtonViewModel("save\nrecipe", false);
			SaveRecipeButton.Clicked += ManageSaveMenu;

			// Default values by parameter: preinfusion flow 8 and pressure 2; turbulence pressure
			// 9, transition time 3 and phase time 10; development pressure 9 and transition time
			// 15.
			PreinfusionInput = new PreinfusionInputViewModel(advancedValueManager, 8, 2);
			TurbulenceInput = new TurbulenceInputViewModel(advancedValueManager, 9, 3, 10);
			DevelopmentInput = new DevelopmentInputViewModel(advancedValueManager, 9, 15);

			// Passes itself as the IRecipeSaveMenuObserver, along with the advanced recipe folder
			// and the two advanced recipe types.
			RecipeSaveMenu = new RecipeSaveMenuViewModel(this, pathService.AdvancedRecipeLocation, RecipeTypes.coffeeAdvanced, RecipeTypes.teaAdvanced);
			// Keeps the save button's selected state in step with the save menu however that menu
			// closes.
			RecipeSaveMenu.Closed += () => { SaveRecipeButton.IsSelected = false; };

			RecipeEditMenu = new AdvancedRecipeEditMenuViewModel(mFileManager, pathService);
			RecipeEditMenu.Selected += LoadRecipe;
		}

		public override void Close()
		{
			IsOpen = false;
		}

		/// <summary>
		/// Reopening always returns to the main view with both sub-menus closed, whatever state the
		/// menu was left in.
		/// </summary>
		public override void Open()
		{
			IsOpen = true;
			IsMainMenuOpen = true;
			RecipeSaveMenu.Close();
			RecipeEditMenu.Close();
		}

		public override void Collapse()
		{
			IsOpen = false;
		}

		/// <summary>
		/// An invalid section makes ValidateInputs throw a plain Exception, which is not caught
		/// here and passes to the caller. Only a NameAlreadyUsedException raised inside the try
		/// leads to the overwrite prompt.
		/// </summary>
		public async Task SaveRecipeAsync(string category)
		{
			try
			{
				ValidateInputs();
				TrySaveRecipe(category);
				RecipeSaveMenu.Close();
			}
			catch (NameAlreadyUsedException)
			{
				// If the user cancels, nothing is stored and the save menu stays open.
				if (await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel")
				)
				{
					OverwriteRecipe(category);
					RecipeSaveMenu.Close();
				}
			}

		}

		private void TrySaveRecipe(string category)
		{
			// Values are read from the input fields at save time; the brew temperature is entered
			// in Celsius and handed on in Kelvin.
			var creatorInput = new AdvancedRecipeInputModel(
				RecipeSaveMenu.RecipeInfoInput.Name,
				RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
				BrewInput.GetBrewVolume(),
				TemperatureConverter.ConvertCelsiusToKelvin(BrewInput.GetBrewTemperature()),
				PreinfusionInput.GetFlow(),
				PreinfusionInput.GetPressure(),
				TurbulenceInput.GetPressure(),
				TurbulenceInput.GetTransitionTime(),
				TurbulenceInput.GetPhaseTime(),
				DevelopmentInput.GetPressure(),
				DevelopmentInput.GetTransitionTime()
				);

			var recipeToSave = mRecipeCreator.CreateRecipe(creatorInput);

			mFileManager.StoreRecipe(category, recipeToSave);
		}


		private void OverwriteRecipe(string category)
		{
			var creatorInput = new AdvancedRecipeInputModel(
				RecipeSaveMenu.RecipeInfoInput.Name,
				RecipeSaveMenu.RecipeInfoInput.SelectedRecipeType,
				BrewInput.GetBrewVolume(),
				TemperatureConverter.ConvertCelsiusToKelvin(BrewInput.GetBrewTemperature()),
				PreinfusionInput.GetFlow(),
				PreinfusionInput.GetPressure(),
				TurbulenceInput.GetPressure(),
				TurbulenceInput.GetTransitionTime(),
				TurbulenceInput.GetPhaseTime(),
				DevelopmentInput.GetPressure(),
				DevelopmentInput.GetTransitionTime()
				);

			var recipeToSave = mRecipeCreator.CreateRecipe(creatorInput);

			// Removes the existing recipe with this name in the category, then stores the rebuilt
			// one in its place.
			mFileManager.RemoveRecipe(category, recipeToSave.Name);
			mFileManager.StoreRecipe(category, recipeToSave);
		}

		private void LoadRecipe(ToneRecipeInfo recipeInfo)
		{
			// The loaded recipe must be a TouchERecipe; any other type makes the cast throw.
			var recipe = (TouchERecipe)mFileManager.LoadRecipe(recipeInfo);
			var creatorInput = AdvancedRecipeLoadService.LoadRecipeInput(recipe);
			UpdateInputs(creatorInput);
			RecipeEditMenu.Close();
			IsMainMenuOpen = true;
		}

		private void UpdateInputs(AdvancedRecipeInputModel input)
		{
			BrewInput.BrewVolume.Volume = input.BrewVolume;
			// Converts the stored Kelvin value back to Celsius and rounds it to two decimal
			// places.
			BrewInput.BrewTemperature.Temperature = Math.Round(TemperatureConverter.ConvertKelvinToCelsius(input.BrewTemperature), 2);
			// Plain ToString is used here, not the ".0" format of the constructors, so a flow of 8
			// shows as "8" rather than "8.0".
			PreinfusionInput.Flow.Value = input.PreinfusionFlow.ToString();
			PreinfusionInput.Pressure.Value = input.PreinfusionPressure.ToString();
			TurbulenceInput.Pressure.Value = input.TurbulencePressure.ToString();
			TurbulenceInput.TransitionTime.Value = input.TurbulenceTransitionTime.ToString();
			TurbulenceInput.PhaseTime.Value = input.TurbulencePhaseTime.ToString();
			DevelopmentInput.Pressure.Value = input.DevelopmentPressure.ToString();
			DevelopmentInput.TransitionTime.Value = input.DevelopmentTransitionTime.ToString();
			RecipeSaveMenu.RecipeInfoInput.Name = input.Name;
		}

		/// <summary>
		/// Toggles the save menu on each click of the save button.
		/// </summary>
		private void ManageSaveMenu(SelectionButtonViewModel button)
		{
			if (RecipeSaveMenu.IsOpen)
			{
				RecipeSaveMenu.Close();
			}
			else
			{
				RecipeSaveMenu.Open();
			}
		}

		private void ValidateInputs()
		{
			// Checks run in section order and the first invalid one throws, so only one message is
			// reported even if several sections are invalid.
			if (!BrewInput.IsValid)
			{
				throw new Exception("Input is invalid");
			}

			if (!PreinfusionInput.IsValid)
			{
				throw new Exception("Preinfusion input is invalid");
			}

			if (!TurbulenceInput.IsValid)
			{
				throw new Exception("Turbulence input is invalid");
			}

			if (!DevelopmentInput.IsValid)
			{
				throw new Exception("Development input is invalid");
			}
		}
	}
}
