/*
 * Coordinates the water menu: the volume and temperature inputs, the brew and pulse displays, and
 * two sub-menus for saving and for loading recipes. Volume changes from WaterInput are pushed to
 * WaterBrew and WaterPulse through a single handler. Saving runs from the save overlay back into
 * SaveRecipeAsync, which validates the inputs, builds a recipe with the recipe creator and stores
 * it through the file manager. If the name is already used, it asks before overwriting. Loading
 * goes the other way: the edit menu's Selected event fills the name, volume and temperature from a
 * stored recipe.
 */
using System.Runtime.CompilerServices;
using Tone.Recipe.Creation.Water.Touch04;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Water;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Values;
using Application = Microsoft.Maui.Controls.Application;

namespace Tone.UI.MAUI.Touch04;

public class WaterMenuViewModel : MenuViewModel
{
    private WaterRecipeCreator mRecipeCreator;

    private WaterRecipeFileManger mFileManager;

    private AdvancedRecipeValueManagerBase mValueManager;

    private readonly int initialVolume = 250;
    private readonly double initialTemperature = 92;

    /// <summary>
    /// False while the edit menu covers the main view; Open and LoadRecipe set it back to true.
    /// </summary>
    private bool _IsMainMenuOpen = true;
    public bool IsMainMenuOpen
    {
        get => _IsMainMenuOpen;
        set
        {
            if (_IsMainMenuOpen == value) return;
            _IsMainMenuOpen = value;
            OnPropertyChanged();
        }
    }

    private WaterBrewViewModel _WaterBrew = default!;
    public WaterBrewViewModel WaterBrew
    {
        get => _WaterBrew;
        set
        {
            if (Equals(_WaterBrew, value)) return;
            _WaterBrew = value;
            OnPropertyChanged();
        }
    }

    private ClickButtonViewModel _EditRecipeButton = default!;
    public ClickButtonViewModel EditRecipeButton
    {
        get => _EditRecipeButton;
        set
        {
            if (Equals(_EditRecipeButton, value)) return;
            _EditRecipeButton = value;
            OnPropertyChanged();
        }
    }

    private SelectionButtonViewModel _SaveRecipeButton = default!;
    public SelectionButtonViewModel SaveRecipeButton
    {
        get => _SaveRecipeButton;
        set
        {
            if (Equals(_SaveRecipeButton, value)) return;
            _SaveRecipeButton = value;
            OnPropertyChanged();
        }
    }

    private WaterInputViewModel _WaterInput = default!;
    public WaterInputViewModel WaterInput
    {
        get => _WaterInput;
        set
        {
            if (Equals(_WaterInput, value)) return;
            _WaterInput = value;
            OnPropertyChanged();
        }
    }

    private WaterPulseViewModel _WaterPulse = default!;
    public WaterPulseViewModel WaterPulse
    {
        get => _WaterPulse;
        set
        {
            if (Equals(_WaterPulse, value)) return;
            _WaterPulse = value;
            OnPropertyChanged();
        }
    }

    private SaveWaterRecipeMenuViewModel _SaveWaterRecipeMenu = default!;
    public SaveWaterRecipeMenuViewModel SaveWaterRecipeMenu
    {
        get => _SaveWaterRecipeMenu;
        set
        {
            if (Equals(_SaveWaterRecipeMenu, value)) return;
            _SaveWaterRecipeMenu = value;
            OnPropertyChanged();
        }
    }

    private WaterRecipeEditMenuViewModel _RecipeEditMenu = default!;
    public WaterRecipeEditMenuViewModel RecipeEditMenu
    {
        get => _RecipeEditMenu;
        set
        {
            if (Equals(_RecipeEditMenu, value)) return;
            _RecipeEditMenu = value;
            OnPropertyChanged();
        }
    }

    public WaterMenuViewModel(
        WaterRecipeFileManger fileManager,
        WaterRecipeCreator recipeCreator,
        AdvancedRecipeValueManagerBase valueManager,
        PathServiceBase pathService
    )
    {
        mFileManager = fileManager;
        mRecipeCreator = recipeCreator;

        mValueManager = valueManager;
        WaterBrew = new WaterBrewViewModel(initialVolume, mValueManager);

        EditRecipeButton = new ClickButtonViewModel("edit\nrecipe");
        EditRecipeButton.Clicked += () =>
        {
            IsMainMenuOpen = false;
            RecipeEditMenu.Open();
        };

        SaveRecipeButton = new SelectionButtonViewModel("save\nrecipe", false);
        SaveRecipeButton.Clicked += ManageSaveMenu;

        // Passes itself so the overlay can call SaveRecipeAsync; the overlay's Closed event then
        // deselects the save button however the overlay was closed.
        SaveWaterRecipeMenu = new SaveWaterRecipeMenuViewModel(this, pathService);

        SaveWaterRecipeMenu.Closed += () => SaveRecipeButton.IsSelected = false;

        RecipeEditMenu = new WaterRecipeEditMenuViewModel(mFileManager, pathService);
        RecipeEditMenu.Selected += LoadRecipe;


        WaterInput = new WaterInputViewModel(initialVolume, initialTemperature, mValueManager);
        // The handler reads WaterPulse when it runs, so WaterPulse, assigned just below, has to
        // exist before any volume change is raised.
        WaterInput.VolumeChanged += volume =>
        {
            WaterBrew.UpdateVolume(volume);
            WaterPulse.UpdateVolume(volume);
        };

        WaterPulse = new WaterPulseViewModel(initialVolume, valueManager);
    }

    public override void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Returns to the main view with both sub-menus closed, whatever state the menu was left in.
    /// </summary>
    public override void Open()
    {
        IsOpen = true;
        IsMainMenuOpen = true;
        SaveWaterRecipeMenu.Close();
        RecipeEditMenu.Close();
    }

    public override void Collapse()
    {
        IsOpen = false;
    }

    /// <summary>
    /// A failed ValidateInputs throws a plain Exception that is not caught here and reaches the
    /// overlay's Save, which shows it as an error. On NameAlreadyUsedException the user is asked
    /// whether to overwrite: ok replaces the stored recipe and closes the overlay, while cancel
    /// leaves the overlay open with nothing stored.
    /// </summary>
    public async Task SaveRecipeAsync(string category)
    {
        try
        {
            ValidateInputs();
            TrySaveRecipe(category);
            SaveWaterRecipeMenu.Close();
        }
        catch (NameAlreadyUsedException)
        {
            var overwrite = await Application.Current!.MainPage!.DisplayAlert("Recipe already exists", 
                "Recipe already exists. Do you want to overwrite?", "ok", "cancel");
            if (overwrite)
            {
                OverwriteRecipe(category);
                SaveWaterRecipeMenu.Close();
            }
        }
    }

    private void TrySaveRecipe(string category)
    {
        string name = SaveWaterRecipeMenu.RecipeNameInput.Name;
        // An empty or null name falls back to DefaultName, which ManageSaveMenu filled from the
        // volume and temperature when the overlay opened.
        if (string.IsNullOrEmpty(name))
        {
            name = SaveWaterRecipeMenu.RecipeNameInput.DefaultName; 
        }
        var recipe = mRecipeCreator.CreateRecipe(new WaterRecipeInputModel(name, WaterInput.GetVolume(), WaterInput.GetTemperature()));
        mFileManager.StoreRecipe(category, recipe);
    }

    private void OverwriteRecipe(string category)
    {
        string name = SaveWaterRecipeMenu.RecipeNameInput.Name;
        if (string.IsNullOrEmpty(name))
        {
            name = SaveWaterRecipeMenu.RecipeNameInput.DefaultName; 
        }
        var recipe = mRecipeCreator.CreateRecipe(new WaterRecipeInputModel(name, WaterInput.GetVolume(),
            WaterInput.GetTemperature()));
        // Removes the stored recipe of the same name in that category first, so that StoreRecipe
        // writes into a free name.
        mFileManager.RemoveRecipe(category, recipe.Name);
        mFileManager.StoreRecipe(category, recipe);
    }

    private void LoadRecipe(ToneRecipeInfo recipeInfo)
    {
        // The cast assumes the loaded recipe is a Touch04Recipe; any other recipe type throws
        // InvalidCastException.
        var recipe = (Touch04Recipe)mFileManager.LoadRecipe(recipeInfo);

        SaveWaterRecipeMenu.RecipeNameInput.Name = recipe.Name;
        WaterInput.SetVolume(recipe.VolumeInMl);
        // Takes the temperature of the first data point only and converts kelvin to Celsius at one
        // decimal, so 365.15 K gives 92.0; a recipe with no data points throws here.
        WaterInput.SetTemperature(Math.Round(recipe.DataPoints[0].TemperatureInK - 273.15, 1));
        RecipeEditMenu.Close();
        IsMainMenuOpen = true;
    }
    
    /// <summary>
    /// Works as a toggle: a second press closes the overlay, and the default name is recomputed
    /// from the current inputs each time the overlay opens.
    /// </summary>
    private void ManageSaveMenu(SelectionButtonViewModel button)
    {
        if (SaveWaterRecipeMenu.IsOpen)
        {
            SaveWaterRecipeMenu.Close();
        }
        else
        {
            SaveWaterRecipeMenu.RecipeNameInput.DefaultName = Services.Water.DefaultWaterRecipeNameService.GetDefaultName(
                WaterInput.GetVolume(), WaterInput.GetTemperature());
            SaveWaterRecipeMenu.Open();
        }
    }

    private void ValidateInputs()
    {
        // Rejects the save when either input field is flagged invalid, so a volume above MaxVolume
        // or a temperature outside its range is never stored.
        if (!WaterInput.IsValid)
        {
            throw new Exception("Input is invalid");
        }
    }
}
