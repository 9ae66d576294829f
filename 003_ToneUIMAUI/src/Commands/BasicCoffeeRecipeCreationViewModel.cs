/*
 * Backs a dialog that builds a basic coffee recipe from a volume, a filter vessel choice and an
 * optional name, then stores it through a recipe file manager. Open resets the inputs and records
 * the recipe type and category used by every later save. The plus and minus buttons, the typed
 * value and the filter selectors each refresh the suggested default name. Save validates the
 * volume, builds an input model, creates the recipe and stores it. If saving reports that the name
 * is taken, the user is asked whether to overwrite, and the old recipe is then removed before
 * storing again. Closing clears IsOpen and invokes Closed.
 */
using System;
using Microsoft.Maui.Graphics;
using Tone.Recipe.Creation.Basic.Touch03;
using Tone.Recipe.Creation.Basic.Touch03.Coffee;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Exceptions;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Units;
using Tone.Recipe.Values.Touch03;
using Tone.UI.MAUI.Services.Basic;

namespace Tone.UI.MAUI;

public class BasicCoffeeRecipeCreationViewModel : BaseViewModel
{
    /// <summary>
    /// Set only in Open, and read when the default name and the input model are built, so Open must
    /// run before any save.
    /// </summary>
    RecipeTypes mRecipeType;
    string mRecipeCategory;
    /// <summary>
    /// Supplies the default volume, the step size and the allowed minimum and maximum used by the
    /// buttons and by validation.
    /// </summary>
    BasicRecipeValueManager mValueManager = new();
    BasicRecipeCreator mRecipeCreator = new();
    /// <summary>
    /// Only StoreRecipe and RemoveRecipe are used here; both take a ToneRecipeInfo built from the
    /// same input as the recipe.
    /// </summary>
    BasicRecipeFileManager mFileManager = new(
        new Touch03RecipeFileLoader(),
        new Touch03RecipeFileSaver(),
        new Touch03PathService());

    /// <summary>
    /// Starts with an empty handler, so the Invoke in TrySaveRecipe works even when nobody has
    /// subscribed.
    /// </summary>
    public event Action<ToneRecipeInfo> Created = _ => { };
    public event Action Closed;

    Color _semiTransparentBackground = new(1f, 1f, 1f, 0.75f);
    public Color SemiTransparentBackground
    {
        get => _semiTransparentBackground;
        set
        {
            // Each setter returns early on an equal value, so PropertyChanged is raised only on a
            // real change.
            if (object.Equals(_semiTransparentBackground, value))
                return;

            _semiTransparentBackground = value;
            OnPropertyChanged(nameof(SemiTransparentBackground));
        }
    }

    bool _isOpen = false;
    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            if (_isOpen == value)
                return;

            _isOpen = value;
            OnPropertyChanged(nameof(IsOpen));
        }
    }

    ClickButtonViewModel _volumeIncreaseButton;
    public ClickButtonViewModel VolumeIncreaseButton
    {
        get => _volumeIncreaseButton;
        set
        {
            if (object.Equals(_volumeIncreaseButton, value))
                return;

            _volumeIncreaseButton = value;
            OnPropertyChanged(nameof(VolumeIncreaseButton));
        }
    }

    ValueInputViewModel _volumeValueInput;
    public ValueInputViewModel VolumeValueInput
    {
        get => _volumeValueInput;
        set
        {
            if (object.Equals(_volumeValueInput, value))
                return;

            _volumeValueInput = value;
            OnPropertyChanged(nameof(VolumeValueInput));
        }
    }

    ClickButtonViewModel _volumeDecreaseButton;
    public ClickButtonViewModel VolumeDecreaseButton
    {
        get => _volumeDecreaseButton;
        set
        {
            if (object.Equals(_volumeDecreaseButton, value))
                return;

            _volumeDecreaseButton = value;
            OnPropertyChanged(nameof(VolumeDecreaseButton));
        }
    }

    SelectionButtonViewModel _vFilterSelector;
    public SelectionButtonViewModel VFilterSelector
    {
        get => _vFilterSelector;
        set
        {
            if (object.Equals(_vFilterSelector, value))
                return;

            _vFilterSelector = value;
            OnPropertyChanged(nameof(VFilterSelector));
        }
    }

    SelectionButtonViewModel _flatFilterSelector;
    public SelectionButtonViewModel FlatFilterSelector
    {
        get => _flatFilterSelector;
        set
        {
            if (object.Equals(_flatFilterSelector, value))
                return;

            _flatFilterSelector = value;
            OnPropertyChanged(nameof(FlatFilterSelector));
        }
    }

    RecipeNameInputViewModel _recipeNameInput;
    public RecipeNameInputViewModel RecipeNameInput
    {
        get => _recipeNameInput;
        set
        {
            if (object.Equals(_recipeNameInput, value))
                return;

            _recipeNameInput = value;
            OnPropertyChanged(nameof(RecipeNameInput));
        }
    }

    ClickButtonViewModel _saveButton;
    public ClickButtonViewModel SaveButton
    {
        get => _saveButton;
        set
        {
            if (object.Equals(_saveButton, value))
                return;

            _saveButton = value;
            OnPropertyChanged(nameof(SaveButton));
        }
    }

    ClickButtonViewModel _closeButton;
    public ClickButtonViewModel CloseButton
    {
        get => _closeButton;
        set
        {
            if (object.Equals(_closeButton, value))
                return;

            _closeButton = value;
            OnPropertyChanged(nameof(CloseButton));
        }
    }

    bool _isError;
    public bool IsError
    {
        get => _isError;
        set
        {
            if (_isError == value)
                return;

            _isError = value;
            OnPropertyChanged(nameof(IsError));
        }
    }

    string _errorMessage;
    public string ErrorMessage
    {
        get => _errorMessage;
        set
        {
            if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                return;

            _errorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    /// <summary>
    /// Creates each child view model and wires its events to the handlers below. The unze unit set
    /// here is replaced by the user's unit when Open runs.
    /// </summary>
    public BasicCoffeeRecipeCreationViewModel()
    {
        VolumeIncreaseButton = new ClickButtonViewModel("+");
        VolumeIncreaseButton.Clicked += IncreaseVolume;

        VolumeValueInput = new ValueInputViewModel();
        VolumeValueInput.InputChanged += ValidateVolumeInput;
        VolumeValueInput.Unit = UnitConverter.ToString(VolumeUnits.unze);

        VolumeDecreaseButton = new ClickButtonViewModel("-");
        VolumeDecreaseButton.Clicked += DecreaseVolume;

        VFilterSelector = new SelectionButtonViewModel("v filter", false);
        VFilterSelector.Clicked += SelectVFilter;

        FlatFilterSelector = new SelectionButtonViewModel("flat filter", false);
        FlatFilterSelector.Clicked += SelectFlatFilter;

        RecipeNameInput = new RecipeNameInputViewModel("Create a name for your \ncoffee recipe");

        SaveButton = new ClickButtonViewModel("save");
        SaveButton.Clicked += SaveRecipeAsync;

        CloseButton = new ClickButtonViewModel("X");
        CloseButton.Clicked += CloseButtonClicked;
    }

    public void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Resets the dialog to a fresh state: it clears any error, shows the default volume in the
    /// current unit, selects the v filter and recomputes the default name.
    /// </summary>
    public void Open(RecipeTypes recipeType, string recipeCategory)
    {
        IsOpen = true;
        IsError = false;
        mRecipeType = recipeType;
        mRecipeCategory = recipeCategory;

        VolumeValueInput.Value = mValueManager.DefaultVolume.ToString();
        VolumeValueInput.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
        VolumeValueInput.IsInputValid = true;
        VFilterSelector.IsSelected = true;
        FlatFilterSelector.IsSelected = false;
        // Clearing the typed name makes GetRecipeInput fall back to DefaultName unless the user
        // enters one.
        RecipeNameInput.Name = string.Empty;
        UpdateDefaultRecipeName();
    }

    /// <summary>
    /// Parses the shown value, adds one step and applies it only if it stays within the maximum.
    /// With a step of 10 and a maximum of 500, 495 would become 505, so the value stays at 495 and
    /// is not clamped to 500. Text that cannot be parsed throws, and the empty catch leaves the
    /// value unchanged.
    /// </summary>
    void IncreaseVolume()
    {
        try
        {
            string value = VolumeValueInput.Value;
            double numericValue = Convert.ToDouble(value);
            numericValue += mValueManager.VolumeSteps;

            if (numericValue <= mValueManager.MaxVolume)
            {
                value = numericValue.ToString();
                VolumeValueInput.Value = value;

                UpdateDefaultRecipeName();
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Mirrors IncreaseVolume: with a step of 10 and a minimum of 100, 105 stays at 105 because 95
    /// is below the minimum.
    /// </summary>
    void DecreaseVolume()
    {
        try
        {
            string value = VolumeValueInput.Value;
            double numericValue = Convert.ToDouble(value);
            numericValue -= mValueManager.VolumeSteps;

            if (numericValue >= mValueManager.MinVolume)
            {
                value = numericValue.ToString();
                VolumeValueInput.Value = value;

                UpdateDefaultRecipeName();
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// The two selectors act as a radio pair; the clicked button argument is ignored and the states
    /// are set directly.
    /// </summary>
    void SelectVFilter(SelectionButtonViewModel button)
    {
        VFilterSelector.IsSelected = true;
        FlatFilterSelector.IsSelected = false;

        UpdateDefaultRecipeName();
    }

    void SelectFlatFilter(SelectionButtonViewModel button)
    {
        FlatFilterSelector.IsSelected = true;
        VFilterSelector.IsSelected = false;

        UpdateDefaultRecipeName();
    }

    /// <summary>
    /// Runs as the async void Clicked handler. The order is: clear the error, validate, store,
    /// close, then invoke Closed. Any failure other than a taken name shows its message and leaves
    /// the dialog open.
    /// </summary>
    async void SaveRecipeAsync()
    {
        try
        {
            IsError = false;
            ValidateInput();
            TrySaveRecipe();
            Close();
            Closed.Invoke();
        }
        catch (NameAlreadyUsedException)
        {
            // DisplayAlert returns true for "ok". On "cancel", nothing else happens and no error
            // is shown.
            if (await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?", "ok", "cancel"))
            {
                try
                {
                    // This path does not invoke Created; only TrySaveRecipe does.
                    OverwriteRecipe();
                    Close();
                    Closed.Invoke();
                }
                catch (Exception ex)
                {
                    IsError = true;
                    ErrorMessage = ex.Message;
                }
            }
        }
        catch (Exception e)
        {
            IsError = true;
            ErrorMessage = e.Message;
        }
    }

    /// <summary>
    /// Created is invoked only after StoreRecipe returns, so a throwing store raises no Created
    /// event.
    /// </summary>
    void TrySaveRecipe()
    {
        BasicCoffeeRecipeInputModel input = GetRecipeInput();
        ToneRecipeInfo info = new ToneRecipeInfo(input.FileName, input.RecipeType, input.Category);
        Touch03Recipe recipe = mRecipeCreator.CreateRecipe(input);
        mFileManager.StoreRecipe(info, recipe);
        
        Created.Invoke(info);
    }

    /// <summary>
    /// Removes the stored recipe with the same info and then stores the newly created one in its
    /// place.
    /// </summary>
    void OverwriteRecipe()
    {
        BasicCoffeeRecipeInputModel input = GetRecipeInput();
        ToneRecipeInfo info = new ToneRecipeInfo(input.FileName, input.RecipeType, input.Category);
        Touch03Recipe recipe = mRecipeCreator.CreateRecipe(input);
        mFileManager.RemoveRecipe(info);
        mFileManager.StoreRecipe(info, recipe);
    }

    /// <summary>
    /// Re-runs the range check on the current text, so saving never relies on an IsInputValid flag
    /// left over from earlier input.
    /// </summary>
    void ValidateInput()
    {
        ValidateVolumeInput();

        if (VolumeValueInput.IsInputValid == false)
            throw new Exception("Volume input is invalid");
    }

    /// <summary>
    /// Serves as the InputChanged handler and is also called by ValidateInput. Text outside the
    /// min–max range, or text that cannot be parsed, is marked invalid. Only a value in range also
    /// refreshes the default name.
    /// </summary>
    void ValidateVolumeInput()
    {
        try
        {
            double numericValue = Convert.ToDouble(VolumeValueInput.Value);

            if (numericValue > mValueManager.MaxVolume || numericValue < mValueManager.MinVolume)
                VolumeValueInput.IsInputValid = false;
            else
            {
                VolumeValueInput.IsInputValid = true;
                UpdateDefaultRecipeName();
            }
        }
        catch
        {
            VolumeValueInput.IsInputValid = false;
        }
    }

    BasicCoffeeRecipeInputModel GetRecipeInput()
    {
        double volume = Convert.ToDouble(VolumeValueInput.Value);

        // The shown value is in the user's unit. Only unze is converted to gram here; any other
        // unit is passed on unchanged.
        if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
            volume = UnitValueConverter.ConvertVolumeValue(volume, VolumeUnits.gram);

        // Math.Round with no mode rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
        int convertedVolume = (int)Math.Round(volume, 0);
        VesselTypes vessel = GetSelectedVessel();

        string name = RecipeNameInput.Name;

        // An empty typed name falls back to the generated DefaultName, which depends on the last
        // successful UpdateDefaultRecipeName call.
        if (string.IsNullOrEmpty(name))
            name = RecipeNameInput.DefaultName;

        return new BasicCoffeeRecipeInputModel(name, mRecipeType, mRecipeCategory, convertedVolume, vessel);
    }

    /// <summary>
    /// Builds the name from the shown, unconverted volume. If parsing fails, the empty catch keeps
    /// the previous default name.
    /// </summary>
    void UpdateDefaultRecipeName()
    {
        try
        {
            double volume = Convert.ToDouble(VolumeValueInput.Value);
            VesselTypes vessel = GetSelectedVessel();
            RecipeNameInput.DefaultName = BasicCoffeeRecipeNameCreator.CreateName(mRecipeType, vessel, volume);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Any state other than the v filter being selected maps to the flat vessel.
    /// </summary>
    VesselTypes GetSelectedVessel()
    {
        if (VFilterSelector.IsSelected == true)
            return VesselTypes.v;
        else
            return VesselTypes.flat;
    }

    /// <summary>
    /// Closes the dialog without saving. The inputs are not reset here, because Open resets them
    /// the next time the dialog is shown.
    /// </summary>
    void CloseButtonClicked()
    {
        Close();
        Closed.Invoke();
    }
}
