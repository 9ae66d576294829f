/*
 * Lets the user assign recipes to a Touch04 machine's four buttons and write them, or whole saved
 * sets, to the selected machines. A click on a recipe button stores its index and opens a recipe
 * picker. The picked recipe is loaded through the file manager that matches its type and given a
 * slot number. It is then sent to every selected machine, or, with no machine selected, kept in
 * mChoosenRecipes for building a set. Sets from SetManager are either written to the selected
 * machines or loaded into mChoosenRecipes for editing, and saving a set takes the first four
 * slots.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Database.Set;
using Tone.Recipe.Database.Water;

using Tone.UI.MAUI.ViewModels.Bases.Machine;

namespace Tone.UI.MAUI.Touch04;

public class MachineMenuViewModel : MenuViewModel
{
	#region fields

	/// <summary>
	/// Eight slots: indices 0-3 hold the brewing recipes and 4-7 the water recipes, since
	/// SetRecipeNumber adds 4 for water.
	/// </summary>
	const int nRecipes = 8;
	/// <summary>
	/// Only the brewing slots 0-3 belong to a set; GetSetRecipes, SetSelected and EditSet all stop
	/// at this count.
	/// </summary>
	const int nRecipesPerSet = 4;

	private Touch04MachineManager mMachineManager;
	private RecipeSelectionMenuViewModel mRecipeSelectionMenu;
	private SetSelectMenuViewModel mSetSelectMenu;
	private SetEditMenuViewModel mSetEditMenu;
	/// <summary>
	/// Button index 0-3 saved by SelectRecipe and read by SetRecipeNumber when the picker returns,
	/// so a picked recipe always goes to the most recently clicked button.
	/// </summary>
	private int mButtonNumber;

	private BasicRecipeFileManager mBasicRecipeFileManager;
	private AdvancedRecipeFileManger mAdvancedRecipeFileManager;
    private FreestyleRecipeFileManger mFreestyleRecipeFileManager;
    private WaterRecipeFileManger mWaterRecipeFileManger;
	private SetManager mSetManager;

	private MachineListViewModel? _machineList;
	private MachineRecipesViewModel? _machineRecipes;
	private ClickButtonViewModel? _selectSetButton;
	private ClickButtonViewModel? _saveSetButton;
	private ClickButtonViewModel? _editSetButton;
	private SelectionButtonViewModel? _selectMultipleMachinesButton;
	private SetSaveMenuViewModel? _saveSetMenu;
	private bool _isError;
	private string? _errorText;

	public MachineListViewModel MachineList
	{
		get => _machineList!;
		set
		{
			if (Equals(_machineList, value))
			{
				return;
			}

			_machineList = value;
			OnPropertyChanged();
		}
	}

	public MachineRecipesViewModel MachineRecipes
	{
		get => _machineRecipes!;
		set
		{
			if (Equals(_machineRecipes, value))
			{
				return;
			}

			_machineRecipes = value;
			OnPropertyChanged();
		}
	}

	public ClickButtonViewModel SelectSetButton
	{
		get => _selectSetButton!;
		set
		{
			if (Equals(_selectSetButton, value))
			{
				return;
			}

			_selectSetButton = value;
			OnPropertyChanged();
		}
	}

	public ClickButtonViewModel SaveSetButton
	{
		get => _saveSetButton!;
		set
		{
			if (Equals(_saveSetButton, value))
			{
				return;
			}

			_saveSetButton = value;
			OnPropertyChanged();
		}
	}

	public ClickButtonViewModel EditSetButton
	{
		get => _editSetButton!;
		set
		{
			if (Equals(_editSetButton, value))
			{
				return;
			}

			_editSetButton = value;
			OnPropertyChanged();
		}
	}
	
	public SelectionButtonViewModel SelectMultipleMachinesButton
	{
		get => _selectMultipleMachinesButton!;
		set
		{
			if (Equals(_selectMultipleMachinesButton, value))
			{
				return;
			}

			_selectMultipleMachinesButton = value;
			OnPropertyChanged();
		}
	}

	public SetSaveMenuViewModel SaveSetMenu
	{
		get => _saveSetMenu!;
		set
		{
			if (Equals(_saveSetMenu, value))
			{
				return;
			}

			_saveSetMenu = value;
			OnPropertyChanged();
		}
	}

	public bool IsError
	{
		get => _isError;
		set
		{
			if (_isError == value)
			{
				return;
			}

			_isError = value;
			OnPropertyChanged();
		}
	}

	public string? ErrorText
	{
		get => _errorText;
		set
		{
			if (string.Equals(_errorText, value, StringComparison.Ordinal))
			{
				return;
			}

			_errorText = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Recipes picked or loaded for editing while no machine is selected, indexed by slot number;
	/// slots never filled stay null.
	/// </summary>
	Touch04Recipe[] mChoosenRecipes = new Touch04Recipe[nRecipes];

	#endregion
	#region Constructors

	public MachineMenuViewModel(Touch04MachineManager machineManager,
	                            BasicRecipeFileManager basicRecipeFileManager,
	                            AdvancedRecipeFileManger advancedRecipeFileManager,
	                            FreestyleRecipeFileManger freestyleRecipeFileManager,
	                            WaterRecipeFileManger waterRecipeFileManager,
	                            SetManager setManager, 
	                            MachineListViewModel machineList, 
	                            RecipeSelectionMenuViewModel recipeSelectionMenu,
	                            SetSelectMenuViewModel setSelectMenu,
	                            SetSaveMenuViewModel setSaveMenu,
	                            SetEditMenuViewModel setEditMenu)
	{
		mMachineManager = machineManager;
		mBasicRecipeFileManager = basicRecipeFileManager;
		mAdvancedRecipeFileManager = advancedRecipeFileManager;
		mFreestyleRecipeFileManager = freestyleRecipeFileManager;
		mWaterRecipeFileManger = waterRecipeFileManager;
		mSetManager = setManager;
		MachineList = machineList;
		mRecipeSelectionMenu = recipeSelectionMenu;
		mSetSelectMenu = setSelectMenu;
		mSetEditMenu = setEditMenu;

		// MachineRecipes also subscribes to this event in its own constructor, so both view models
		// react to each selection change.
		MachineList.SelectedMachinesChanged += SelectedMachinesChanged;

		// Created after MachineList is assigned because its constructor subscribes to that list's
		// selection event.
		MachineRecipes = new MachineRecipesViewModel(MachineList);
		MachineRecipes.RecipeSelected += SelectRecipe;
		// These handlers read SaveSetButton when the event fires, so they toggle the button
		// created below rather than capturing it now.
		MachineRecipes.RecipesShown += () => SaveSetButton.IsEnabled = true; 
		MachineRecipes.NoRecipesShown += () => SaveSetButton.IsEnabled = false;

		#region Action buttons

		SelectSetButton = new ClickButtonViewModel("select set");
		SelectSetButton.Clicked += () =>
		{
			mSetSelectMenu.Open();
		};
		// Stays disabled until SelectedMachinesChanged reports at least one selected machine.
		SelectSetButton.IsEnabled=false;

		SaveSetButton = new ClickButtonViewModel("save set");
		SaveSetButton.Clicked += OpenSaveSetMenu;

		EditSetButton = new ClickButtonViewModel("edit set");
		EditSetButton.Clicked += () =>
		{
			mSetEditMenu.Open();
		};

		SelectMultipleMachinesButton = new SelectionButtonViewModel("select multiple machines", false);
		SelectMultipleMachinesButton.Clicked += SelectMultipleMachinesClicked;

		SaveSetMenu = setSaveMenu;

		#endregion

		#region Setting up the recipe selection

		mRecipeSelectionMenu.Selected += async recipe =>
		{
			await RecipeSelected(recipe);
		};

		#endregion

		#region Setting up the set selection

		mSetSelectMenu.Selected += async set =>
		{
			await SetSelected(set);
		};

		#endregion

		#region Setting up the set editing

		mSetEditMenu.Selected += set =>
		{
			EditSet(set);
		};

		#endregion;
	}

	#endregion;
	#region Functions

	public override void Open()
	{
		IsOpen = true;
		MachineList.Open();
		MachineRecipes.Open();
		// Clears the multiple-selection toggle each time the menu opens.
		SelectMultipleMachinesButton.IsSelected = false;
	}

	/// <summary>
	/// Unlike Collapse and Hide, Close also shuts the set selection and set edit sub-menus.
	/// </summary>
	public override void Close()
	{
		IsOpen = false;
		mSetSelectMenu.Close();
		mSetEditMenu.Close();
	}
	
	public override void Collapse()
	{
		IsOpen = false;
	}

	public void Show()
	{
		IsOpen = true;
	}

	public void Hide()
	{
		IsOpen = false;
	}

	/// <summary>
	/// With a machine selected, the set is built from that machine's recipes; GetSelectedMachine
	/// throws when more than one is selected, and the message is shown through ShowError.
	/// </summary>
	private void OpenSaveSetMenu()
	{
		try
		{
			if (MachineList.IsMachineSelected)
			{
				ToneMachineViewModel machine = GetSelectedMachine();
				SaveSetMenu.Open(GetSetRecipes(machine.Model.Recipes), MachineRecipes.SetName);
			}
			else
			{
				SaveSetMenu.Open(GetSetRecipes(mChoosenRecipes), MachineRecipes.SetName);
			}
		}
		catch(Exception e)
		{
			ShowError("Unable to create set: " + e.Message);
		}
	}

	/// <summary>
	/// Keeps indices 0-3 of an eight-entry array and drops the water slots 4-7; an input shorter
	/// than four entries throws IndexOutOfRangeException.
	/// </summary>
	private ToneRecipe[] GetSetRecipes(ToneRecipe[] recipes)
	{
		// A set only has 4 recipes, but the original recipes array is 8
		ToneRecipe[] recipesTemp = new ToneRecipe[nRecipesPerSet];
		for(int i=0; i<nRecipesPerSet;++i)
		{
			recipesTemp[i] = recipes[i];
		}

		return recipesTemp;
	}

	private void SelectedMachinesChanged(ToneMachineViewModel[] selectedMachines)
	{
		if(selectedMachines.Length >= 1)
			SelectSetButton.IsEnabled = true;
		else
			SelectSetButton.IsEnabled = false;
	}

	private void SelectMultipleMachinesClicked(SelectionButtonViewModel button)
	{
		if(button.IsSelected)
		{
			MachineList.EnableMultipleSelection();
		}
		else
		{
			MachineList.DisableMultipleSelection();
		}
	}

	/// <summary>
	/// The toggle's left side opens the brewing recipe picker and the right side the water picker.
	/// </summary>
	private void SelectRecipe(int buttonNumber)
	{
		mButtonNumber = buttonNumber;
		if (MachineRecipes.BrewToWaterToggleButton.IsLeft)
		{
			mRecipeSelectionMenu.Open();
		}
		else
		{
			mRecipeSelectionMenu.OpenWater();
		}
	}

	/// <summary>
	/// Each selected machine receives the set's four recipes in slot order, then a SetParameter
	/// carrying the set name; the sends are awaited one after another.
	/// </summary>
	private async Task SetSelected(SetListItemViewModel set)
	{
		// Load the recipes of the set
		ToneRecipe[] setRecipes = mSetManager.LoadSet(set.CategoryName, set.SetName);

		foreach (ToneMachineViewModel selectedMachine in MachineList.GetSelectedMachines())
		{
			// Write them to the selected machines
			for (int i = 0; i < nRecipesPerSet; i++)
			{
				// The loaded recipes are renumbered to slots 0-3 whatever numbers they had, and
				// the same objects are reused for every machine.
				setRecipes[i].Number = i;
				await mMachineManager.SendAsync(selectedMachine.Model.MachineIdentifier, (Touch04Recipe)setRecipes[i]);
				MachineList.UpdateSelectedMachines(setRecipes[i], set.SetName);
			}
			await mMachineManager.SendAsync(selectedMachine.Model.MachineIdentifier, new SetParameter(set.SetName));
		}

		// Close the menu
		mSetSelectMenu.Close();
		// Reopens this menu once the set selection menu is closed.
		Show();
	}

	void EditSet(SetListItemViewModel set)
	{
		// Clearing the selection means later picks in RecipeSelected go into mChoosenRecipes
		// instead of being sent to machines.
		MachineList.UnselectAll();

		// Load the recipes
		ToneRecipe[] setRecipes = mSetManager.LoadSet(set.CategoryName, set.SetName);
		for(int i=0; i<nRecipesPerSet; ++i)
		{
			mChoosenRecipes[i] = (Touch04Recipe)setRecipes[i];
			// The cast throws InvalidCastException if the set holds a recipe that is not a
			// Touch04Recipe.
			mChoosenRecipes[i].Number = i;
			MachineRecipes.UpdateRecipe(mChoosenRecipes[i]);
		}
		// Keeping the set name lets the save menu offer it when the edited set is saved again.
		MachineRecipes.SetName = set.SetName;

		SaveSetButton.IsEnabled = true;

		// Close the menu
		mSetEditMenu.Close();
		Show();
	}

	/// <summary>
	/// The recipe is loaded and numbered before branching, so both the send path and the local path
	/// use the same slot number.
	/// </summary>
	private async Task RecipeSelected(ToneRecipeInfo recipeInfo)
	{
		Touch04Recipe recipe = LoadRecipeFromDatabase(recipeInfo);
		SetRecipeNumber(recipe);

		if(MachineList.IsMachineSelected)
		{
			await SendNewSelectedRecipeAsync(recipe);
		}
		else
		{
			MachineRecipes.UpdateRecipe(recipe);
			mChoosenRecipes[recipe.Number] = recipe;
			// Saving a set is enabled only once all four brewing slots are filled.
			SaveSetButton.IsEnabled = MachineRecipes.IsSetComplete();
		}
	}

	/// <summary>
	/// Example: button 2 with a water recipe gives Number 2 + 4 = 6, which MachineRecipes shows as
	/// the secondary recipe on button 6 % 4 = 2.
	/// </summary>
	private void SetRecipeNumber(Touch04Recipe recipe)
	{
		recipe.Number = mButtonNumber;

		if (recipe.RecipeType == RecipeTypes.water)
		{
			recipe.Number += 4;
		}
	}

	private async Task SendNewSelectedRecipeAsync(Touch04Recipe recipe)
	{
		foreach (ToneMachineViewModel selectedMachine in MachineList.GetSelectedMachines())
		{
			await mMachineManager.SendAsync(selectedMachine.Model.MachineIdentifier, recipe);
			// An empty set name is sent after each single recipe, and the machine list is updated
			// with an empty set name as well.
			await mMachineManager.SendAsync(selectedMachine.Model.MachineIdentifier, new SetParameter(""));
		}
		MachineList.UpdateSelectedMachines(recipe, "");
	}

	/// <summary>
	/// Seven basic types, two advanced, two freestyle and the water type each map to their own file
	/// manager; any other type throws NotSupportedException.
	/// </summary>
	private Touch04Recipe LoadRecipeFromDatabase(ToneRecipeInfo recipeInfo)
	{
		if( recipeInfo.RecipeType == RecipeTypes.coffeeMildBasic     || recipeInfo.RecipeType == RecipeTypes.coffeeMediumBasic ||
		    recipeInfo.RecipeType == RecipeTypes.coffeeBoldBasic|| recipeInfo.RecipeType == RecipeTypes.coffeeXtraBoldBasic||
		    recipeInfo.RecipeType == RecipeTypes.teaMildBasic      || recipeInfo.RecipeType == RecipeTypes.teaMediumBasic ||
		    recipeInfo.RecipeType == RecipeTypes.teaBoldBasic)
		{
			return (Touch04Recipe)mBasicRecipeFileManager.LoadRecipe(recipeInfo);
		}
		else if(recipeInfo.RecipeType == RecipeTypes.coffeeAdvanced || recipeInfo.RecipeType == RecipeTypes.teaAdvanced)
		{
			return (Touch04Recipe)mAdvancedRecipeFileManager.LoadRecipe(recipeInfo);
		}
        else if(recipeInfo.RecipeType == RecipeTypes.coffeeFreestyle || recipeInfo.RecipeType == RecipeTypes.teaFreestyle)
        {
            return (Touch04Recipe)mFreestyleRecipeFileManager.LoadRecipe(recipeInfo);
        }
        else if(recipeInfo.RecipeType == RecipeTypes.water)
		{
			return (Touch04Recipe)mWaterRecipeFileManger.LoadRecipe(recipeInfo);
		}

		throw new NotSupportedException();
	}

	/// <summary>
	/// Exactly one selected machine is required; zero or several throw an exception that
	/// OpenSaveSetMenu catches.
	/// </summary>
	private ToneMachineViewModel GetSelectedMachine()
	{
		ToneMachineViewModel[] machines = MachineList.GetSelectedMachines();
		if(machines.Length==1)
		{
			return machines[0];
		}
		else
		{
			throw new Exception("Invalid machine selected");
		}
	}

	private void ShowError(string errorMessage)
	{
		ErrorText = errorMessage;
	}

	#endregion;
}
