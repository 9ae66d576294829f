
/*
 * Backs a coffee recipe creation panel: it owns child view models for ground coffee, brewing
 * water, drip time, dilution and the name/info display, and routes their input and click events to
 * handlers here. Open must run before the panel is used, because it resets every field to the
 * value manager's defaults and records the recipe type and category later used for naming and
 * saving. Each edit or +/- click parses the field text, checks it against the value manager's
 * limits, passes the number to the dilution model, and recomputes the default name and brew info.
 * Saving revalidates everything, converts the values to the units the recipe creator receives,
 * builds the recipe and stores it through the file manager, asking before it overwrites an
 * existing name.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Exceptions;
using Tone.UI.MAUI.Services.Converter;
using Tone.UI.MAUI.Services.Basic;
using Tone.Recipe.Creation.Basic.Touch04.Coffee;
using Tone.Recipe.Creation.Basic.Touch04;
using Tone.Recipe.Units;
using Tone.Recipe.Values;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Tone.Recipe.Values.Touch04;
using Tone.Recipe.Database.Basic;

namespace Tone.UI.MAUI.Touch04;

public class BasicCoffeeRecipeCreationViewModel : BaseViewModel
{

    /// <summary>
    /// Starts as white with alpha 0.75. Like every property here, the setter raises PropertyChanged
    /// only when the new value differs, so assigning an equal value does not refresh bindings.
    /// </summary>
    public Color SemiTransparentBackground
    {
        get => mSemiTransparentBackground;
        set
        {
            if (Equals(mSemiTransparentBackground, value)) return;
            mSemiTransparentBackground = value;
            OnPropertyChanged(nameof(SemiTransparentBackground));
        }
    }

    /// <summary>
    /// Open sets this to true and Close sets it to false. The setter changes no other state.
    /// </summary>
    public bool IsOpen
    {
        get => mIsOpen;
        set
        {
            if (mIsOpen == value) return;
            mIsOpen = value;
            OnPropertyChanged(nameof(IsOpen));
        }
    }

    /// <summary>
    /// The ground coffee field is labelled g/l and limited to 3 characters. Every change is
    /// validated against MinGroundCoffee and MaxGroundCoffee.
    /// </summary>
    public ValueInputViewModel GroundCoffeeValueInput
    {
        get => mGroundCoffeeValueInput;
        set
        {
            if (Equals(mGroundCoffeeValueInput, value)) return;
            mGroundCoffeeValueInput = value;
            OnPropertyChanged(nameof(GroundCoffeeValueInput));
        }
    }

    /// <summary>
    /// Adds the value manager's VolumeSteps to the brewing water field.
    /// </summary>
    public ClickButtonViewModel VolumeIncreaseButton
    {
        get => mVolumeIncreaseButton;
        set
        {
            if (Equals(mVolumeIncreaseButton, value)) return;
            mVolumeIncreaseButton = value;
            OnPropertyChanged(nameof(VolumeIncreaseButton));
        }
    }

    /// <summary>
    /// The brewing water text is in the currently selected volume unit. Open sets the unit label
    /// because it depends on UnitManager.
    /// </summary>
    public ValueInputViewModel VolumeValueInput
    {
        get => mVolumeValueInput;
        set
        {
            if (Equals(mVolumeValueInput, value)) return;
            mVolumeValueInput = value;
            OnPropertyChanged(nameof(VolumeValueInput));
        }
    }

    public ClickButtonViewModel VolumeDecreaseButton
    {
        get => mVolumeDecreaseButton;
        set
        {
            if (Equals(mVolumeDecreaseButton, value)) return;
            mVolumeDecreaseButton = value;
            OnPropertyChanged(nameof(VolumeDecreaseButton));
        }
    }

    /// <summary>
    /// Drip time moves in steps of 1 second, within MinDripTime and MaxDripTime.
    /// </summary>
    public ClickButtonViewModel DripTimeIncreaseButton
    {
        get => mDripTimeIncreaseButton;
        set
        {
            if (Equals(mDripTimeIncreaseButton, value)) return;
            mDripTimeIncreaseButton = value;
            OnPropertyChanged(nameof(DripTimeIncreaseButton));
        }
    }

    public ValueInputViewModel DripTimeValueInput
    {
        get => mDripTimeValueInput;
        set
        {
            if (Equals(mDripTimeValueInput, value)) return;
            mDripTimeValueInput = value;
            OnPropertyChanged(nameof(DripTimeValueInput));
        }
    }

    public ClickButtonViewModel DripTimeDecreaseButton
    {
        get => mDripTimeDecreaseButton;
        set
        {
            if (Equals(mDripTimeDecreaseButton, value)) return;
            mDripTimeDecreaseButton = value;
            OnPropertyChanged(nameof(DripTimeDecreaseButton));
        }
    }

    /// <summary>
    /// Raises DilutionVolumeChanged. The constructor uses it to refresh brew info, and Open uses it
    /// to refresh the default name.
    /// </summary>
    public DilutionInputViewModel DilutionInput
    {
        get => mDilutionInput;
        set
        {
            if (Equals(mDilutionInput, value)) return;
            mDilutionInput = value;
            OnPropertyChanged(nameof(DilutionInput));
        }
    }

    /// <summary>
    /// Shows total volume, coffee amount and brew basket. It also holds the name the user typed and
    /// the DefaultName used when that name is empty.
    /// </summary>
    public RecipeInfoAndNameInputViewModel RecipeInfoAndNameInput
    {
        get => mRecipeInfoAndNameInput;
        set
        {
            if (Equals(mRecipeInfoAndNameInput, value)) return;
            mRecipeInfoAndNameInput = value;
            OnPropertyChanged(nameof(RecipeInfoAndNameInput));
        }
    }

    public ClickButtonViewModel SaveButton
    {
        get => mSaveButton;
        set
        {
            if (Equals(mSaveButton, value)) return;
            mSaveButton = value;
            OnPropertyChanged(nameof(SaveButton));
        }
    }

    public ClickButtonViewModel CloseButton
    {
        get => mCloseButton;
        set
        {
            if (Equals(mCloseButton, value)) return;
            mCloseButton = value;
            OnPropertyChanged(nameof(CloseButton));
        }
    }

    /// <summary>
    /// Set from caught exceptions while saving. It is cleared by Open and at the start of each save
    /// attempt.
    /// </summary>
    public bool IsError
    {
        get => mIsError;
        set
        {
            if (mIsError == value) return;
            mIsError = value;
            OnPropertyChanged(nameof(IsError));
        }
    }

    public string ErrorMessage
    {
        get => mErrorMessage;
        set
        {
            // Ordinal comparison, so a change that differs only in letter case still raises a
            // notification.
            if (string.Equals(mErrorMessage, value, StringComparison.Ordinal)) return;
            mErrorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    /// <summary>
    /// Raised after Close, both on a successful save and when the close button is clicked.
    /// </summary>
    public event Action Closed;
    /// <summary>
    /// Starts with an empty handler, so TrySaveRecipe can invoke it with no subscribers. The
    /// overwrite path does not raise it.
    /// </summary>
    public event Action<ToneRecipeInfo> Created = (ToneRecipeInfo recipeModel) =>
    {

    };

    private Color mSemiTransparentBackground = new Color(1, 1, 1, 0.75f);

    private bool mIsOpen;
    private ValueInputViewModel mGroundCoffeeValueInput;
    private ClickButtonViewModel mVolumeIncreaseButton;
    private ValueInputViewModel mVolumeValueInput;
    private ClickButtonViewModel mVolumeDecreaseButton;
    private ClickButtonViewModel mDripTimeIncreaseButton;
    private ValueInputViewModel mDripTimeValueInput;
    private ClickButtonViewModel mDripTimeDecreaseButton;
    private DilutionInputViewModel mDilutionInput;
    private RecipeInfoAndNameInputViewModel mRecipeInfoAndNameInput;
    private ClickButtonViewModel mSaveButton;
    private ClickButtonViewModel mCloseButton;
    private bool mIsError;
    private string mErrorMessage;

    /// <summary>
    /// Recipe type and category are captured in Open. GetRecipeInput and the default name creator
    /// read them.
    /// </summary>
    private RecipeTypes mRecipeType;
    private string mRecipeCategory;

    /// <summary>
    /// Supplies defaults, min/max limits and step sizes for every numeric field.
    /// </summary>
    private BasicRecipeValueManager mValueManager;
    private BasicRecipeCreator mRecipeCreator;
    private BasicRecipeFileManager mFileManager;

    /// <summary>
    /// The value manager is cast to BasicRecipeValueManager, so any other
    /// BasicRecipeValueManagerBase subtype throws InvalidCastException here. Child view models and
    /// their event subscriptions are created once; Open only resets their values.
    /// </summary>
    public BasicCoffeeRecipeCreationViewModel(BasicRecipeFileManager fileManager, BasicRecipeCreator recipeCreator, BasicRecipeValueManagerBase valueManager)
    {
        mFileManager = fileManager;
        mRecipeCreator = recipeCreator;
        mValueManager = (BasicRecipeValueManager)valueManager;

        GroundCoffeeValueInput = new ValueInputViewModel("Ground\ncoffee", "");
        GroundCoffeeValueInput.Unit = "g/l";
        GroundCoffeeValueInput.MaxLength = 3;
        GroundCoffeeValueInput.InputChanged += ValidateGroundCoffeeInput;

        VolumeIncreaseButton = new ClickButtonViewModel("+");
        VolumeIncreaseButton.Clicked += IncreaseVolume;

        // The brewing water field gets no MaxLength and no unit label here. Its unit comes from
        // UnitManager in Open.
        VolumeValueInput =  new ValueInputViewModel("Brewing\nwater", "");
        VolumeValueInput.InputChanged += ValidateVolumeInput;

        VolumeDecreaseButton = new ClickButtonViewModel("-");
        VolumeDecreaseButton.Clicked += DecreaseVolume;

        DripTimeIncreaseButton = new ClickButtonViewModel("+");
        DripTimeIncreaseButton.Clicked += IncreaseDripTime;

        DripTimeValueInput = new ValueInputViewModel("Additional\ndrip time", "");
        DripTimeValueInput.MaxLength = 3;
        DripTimeValueInput.Unit = "s";
        DripTimeValueInput.InputChanged += ValidateDripTimeInput;

        DripTimeDecreaseButton = new ClickButtonViewModel("-");
        DripTimeDecreaseButton.Clicked += DecreaseDripTime;

        // The dilution model starts from the default volume and default ground coffee. Subscribing
        // here makes every dilution volume change refresh total volume, coffee amount and brew
        // basket.
        DilutionInput = new DilutionInputViewModel(mValueManager, mValueManager.DefaultVolume, mValueManager.DefaultGroundCoffee, 10, 90);
        DilutionInput.DilutionVolumeChanged += UpdateBrewInfoAndRecommendations;

        RecipeInfoAndNameInput = new RecipeInfoAndNameInputViewModel("Create a name for your \ncoffee recipe");

        SaveButton = new ClickButtonViewModel("save");
        SaveButton.Clicked += SaveRecipeAsync;

        CloseButton = new ClickButtonViewModel("X");
        CloseButton.Clicked += CloseButtonClicked;
    }

    /// <summary>
    /// Only hides the panel and does not raise Closed. Callers that need the notification invoke
    /// Closed themselves, as SaveRecipeAsync and CloseButtonClicked do.
    /// </summary>
    public void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Resets the whole form for a new recipe. The order matters: field texts are set before
    /// UpdateInfoAndName, so the derived name and info use the fresh defaults.
    /// </summary>
    public void Open(RecipeTypes recipeType, string recipeCategory)
    {
        IsOpen = true;
        IsError = false;

        mRecipeType = recipeType;
        mRecipeCategory = recipeCategory;

        GroundCoffeeValueInput.Value = mValueManager.DefaultGroundCoffee.ToString();
        GroundCoffeeValueInput.IsInputValid = true;

        VolumeValueInput.Value = mValueManager.DefaultVolume.ToString();
        VolumeValueInput.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
        VolumeValueInput.IsInputValid = true;

        DripTimeValueInput.Value = "0";
        DripTimeValueInput.IsInputValid = true;

        // Sets the dilution toggle to its right (disabled) state and the unit selector to its left
        // option. It then passes the default volume to the dilution model before its percentage is
        // set.
        DilutionInput.DilutionEnableButton.SelectRight();
        DilutionInput.DisableDilution();
        DilutionInput.VolumeUnitSelectionButton.SelectLeft();

        DilutionInput.UpdateRecipeVolume(mValueManager.DefaultVolume);

        DilutionInput.DilutionVolume.Value = "10";
        DilutionInput.DilutionVolume.Unit = "%";
        DilutionInput.VolumeUnitSelectionButton.RightContent = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
        DilutionInput.DilutionTemperature.Value = mValueManager.DefaulteTemperature.ToString();
        DilutionInput.DilutionTemperature.Unit =  UnitConverter.ToString(UnitManager.Instance.TemperatureUnit);
        // Makes dilution changes also refresh the default recipe name, alongside the constructor's
        // brew info handler.
        DilutionInput.DilutionVolumeChanged += () => { UpdateDefaultRecipeName(); };

        // An empty name means GetRecipeInput falls back to DefaultName.
        RecipeInfoAndNameInput.Name = string.Empty;
        RecipeInfoAndNameInput.TotalVolume = $"{mValueManager.DefaultVolume}{UnitConverter.ToString(UnitManager.Instance.VolumeUnit)}";

        UpdateInfoAndName();
    }

    void IncreaseVolume()
    {
        try
        {
            var input = VolumeValueInput.Value;
            var val = Convert.ToDouble(input);
            val += mValueManager.VolumeSteps;
            if (val <= mValueManager.MaxVolume)
            {
                input = val.ToString();
                VolumeValueInput.Value = input;
                UpdateInfoAndName();
                DilutionInput.UpdateRecipeVolume(val);
            }
        }
        catch { }
    }

    /// <summary>
    /// Mirror of IncreaseVolume: the step is subtracted, and the result is applied only if it is at
    /// or above MinVolume.
    /// </summary>
    void DecreaseVolume()
    {
        try
        {
            var input = VolumeValueInput.Value;
            var val = Convert.ToDouble(input);
            val -= mValueManager.VolumeSteps;
            if (val >= mValueManager.MinVolume)
            {
                input = val.ToString();
                VolumeValueInput.Value = input;
                UpdateInfoAndName();
                DilutionInput.UpdateRecipeVolume(val);
            }
        }
        catch { }
    }

    /// <summary>
    /// Adds one second and applies it only within MaxDripTime. Unlike the volume buttons, it
    /// refreshes neither the dilution model nor the info.
    /// </summary>
    void IncreaseDripTime()
    {
        try
        {
            var input = DripTimeValueInput.Value;
            var val = Convert.ToDouble(input);
            val += 1;
            if (val <= mValueManager.MaxDripTime)
            {
                input = val.ToString();
                DripTimeValueInput.Value = input;
            }
        }
        catch { }
    }

    void DecreaseDripTime()
    {
        try
        {
            var input = DripTimeValueInput.Value;
            var val = Convert.ToDouble(input);
            val -= 1;
            if (val >= mValueManager.MinDripTime)
            {
                input = val.ToString();
                DripTimeValueInput.Value = input;
            }
        }
        catch { }
    }

    /// <summary>
    /// Declared async void because it is attached to the Clicked event. Every exception is caught,
    /// so nothing escapes to the event source. On success the panel closes and Closed is raised.
    /// </summary>
    async void SaveRecipeAsync()
    {
        try
        {
            IsError = false;

            ValidateInput();

            TrySaveRecipe();
            Close();
            Closed();
        }
        catch (NameAlreadyUsedException)
        {
            // A NameAlreadyUsedException from the save path asks the user for confirmation. On
            // "ok" the recipe is overwritten. On "cancel" the panel stays open and no error is
            // shown.
            if (await Application.Current.MainPage.DisplayAlert("Recipe already exists", "Recipe already exists. Do you want to overwrite?",
                "ok", "cancel"))
            {
                try
                {
                    OverwriteRecipe();
                    Close();
                    Closed();
                }
                catch (Exception ex)
                {
                    IsError = true;
                    ErrorMessage = ex.Message;
                }
            }
        }
        catch(Exception e)
        {
            IsError = true;
            ErrorMessage = e.Message;
        }
    }

    /// <summary>
    /// The stored recipe info uses the input model's FileName, type and category. Created is raised
    /// only after StoreRecipe returns, so listeners see a recipe that is already stored.
    /// </summary>
    void TrySaveRecipe()
    {
        var recipeInput = GetRecipeInput();
        var recipeInfo = new ToneRecipeInfo(recipeInput.FileName, recipeInput.RecipeType, recipeInput.Category);
        var recipe = mRecipeCreator.CreateRecipe(recipeInput);
        mFileManager.StoreRecipe(recipeInfo, recipe);
        Created(recipeInfo);
    }

    /// <summary>
    /// Removes the existing entry before storing the new recipe under the same info. It does not
    /// raise Created.
    /// </summary>
    void OverwriteRecipe()
    {
        var recipeInput = GetRecipeInput();
        var recipeInfo = new ToneRecipeInfo(recipeInput.FileName, recipeInput.RecipeType, recipeInput.Category);
        var recipe = mRecipeCreator.CreateRecipe(recipeInput);
        mFileManager.RemoveRecipe(recipeInfo);
        mFileManager.StoreRecipe(recipeInfo, recipe);
    }

    /// <summary>
    /// Reruns each field validator so IsInputValid reflects the current text rather than the last
    /// change event. The first invalid field throws, and SaveRecipeAsync shows its message.
    /// Dilution inputs are checked only when the enable toggle is on its left side.
    /// </summary>
    void ValidateInput()
    {
        ValidateGroundCoffeeInput();
        if (!GroundCoffeeValueInput.IsInputValid) throw new Exception("Ground coffee input is invalid");

        ValidateVolumeInput();
        if (!VolumeValueInput.IsInputValid) throw new Exception("Volume input is invalid");

        ValidateDripTimeInput();
        if (!DripTimeValueInput.IsInputValid) throw new Exception("Drip time input is invalid");

        if (DilutionInput.DilutionEnableButton.IsLeft && !DilutionInput.AreInputsValid()) throw new Exception("Dilution input is invalid");
    }

    /// <summary>
    /// A value in range marks the field valid, passes it to the dilution model and refreshes the
    /// name and info. Out-of-range or unparseable text only marks the field invalid, leaving the
    /// derived values from the last valid input.
    /// </summary>
    void ValidateGroundCoffeeInput()
    {
        try
        {
            var input = Convert.ToDouble(GroundCoffeeValueInput.Value);
            if(input > mValueManager.MaxGroundCoffee  || input < mValueManager.MinGroundCoffee)
            {
                GroundCoffeeValueInput.IsInputValid = false;
            }
            else
            {
                GroundCoffeeValueInput.IsInputValid = true;
                DilutionInput.UpdateCoffeeGround(input);
                UpdateInfoAndName();
            }
        }
        catch
        {
            GroundCoffeeValueInput.IsInputValid = false;
        }
    }

    /// <summary>
    /// Same rule as the ground coffee validator, using MinVolume and MaxVolume.
    /// </summary>
    void ValidateVolumeInput()
    {
        try
        {
            var input = Convert.ToDouble(VolumeValueInput.Value);
            if (input > mValueManager.MaxVolume || input < mValueManager.MinVolume)
            {
                VolumeValueInput.IsInputValid = false;
            }
            else
            {
                VolumeValueInput.IsInputValid = true;
                DilutionInput.UpdateRecipeVolume(input);
                UpdateInfoAndName();
            }
        }
        catch
        {
            VolumeValueInput.IsInputValid = false;
        }
    }

    /// <summary>
    /// Only sets the valid flag. Drip time does not feed the dilution model or the info display.
    /// </summary>
    void ValidateDripTimeInput()
    {
        try
        {
            var input = Convert.ToDouble(DripTimeValueInput.Value);
            if (input > mValueManager.MaxDripTime || input < mValueManager.MinDripTime)
            {
                DripTimeValueInput.IsInputValid = false;
            }
            else
            {
                DripTimeValueInput.IsInputValid = true;
            }
        }
        catch
        {
            DripTimeValueInput.IsInputValid = false;
        }
    }

    /// <summary>
    /// Builds the creator's input from the form. Ounce values are converted to the gram volume
    /// unit, and the temperature is converted to Kelvin. It assumes ValidateInput already passed.
    /// </summary>
    BasicCoffeeRecipeInputModel GetRecipeInput()
    {
        var groundCoffee = Convert.ToDouble(GroundCoffeeValueInput.Value);

        var brewingVolume = Convert.ToDouble(VolumeValueInput.Value);
        if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
        {
            brewingVolume = UnitValueConverter.ConvertVolumeValue(brewingVolume, VolumeUnits.gram);
        }

        var dilutionVolume = DilutionInput.GetDilutionVolumeInMl();
        if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
        {
            dilutionVolume = UnitValueConverter.ConvertVolumeValue(dilutionVolume, VolumeUnits.gram);
        }

        // A temperature of 0 skips the Fahrenheit conversion but still goes through the Kelvin
        // conversion.
        var temperature = DilutionInput.GetDilutionTemperature();
        if(temperature != 0)
        {
            if (UnitManager.Instance.TemperatureUnit == TemperatureUnits.fahrenheit)
            {
                temperature = UnitValueConverter.ConvertTemperatueValue(temperature, TemperatureUnits.celcius);
            }
        }
        temperature = TemperatureConverter.ConvertCelsiusToKelvin(temperature);

        // Parsed as int, so fractional text throws here. The exception surfaces as the save error
        // message.
        var dripTime = int.Parse(DripTimeValueInput.Value);

        // An empty or null typed name falls back to DefaultName, which UpdateDefaultRecipeName
        // keeps current.
        var name = RecipeInfoAndNameInput.Name;
        if (string.IsNullOrEmpty(name))
        {
            name = RecipeInfoAndNameInput.DefaultName;
        }

        var recipeInput = new BasicCoffeeRecipeInputModel(name, mRecipeType, mRecipeCategory, groundCoffee, brewingVolume, dilutionVolume, temperature, dripTime);

        return recipeInput;
    }

    /// <summary>
    /// Name first, then the brew info. Both read the current field texts independently.
    /// </summary>
    void UpdateInfoAndName()
    {
        UpdateDefaultRecipeName();
        UpdateBrewInfoAndRecommendations();
    }

    /// <summary>
    /// Builds the default name from recipe type, volume, ground coffee and dilution percentage. If
    /// any parse fails, the previous DefaultName is kept.
    /// </summary>
    void UpdateDefaultRecipeName()
    {
        try
        {
            var volume = Convert.ToDouble(VolumeValueInput.Value);
            var groundCoffee = Convert.ToDouble(GroundCoffeeValueInput.Value);

            var dilution = DilutionInput.GetDilutionVolumeInPercent();

            var defaultName = BasicCoffeeRecipeNameCreator.CreateName(mRecipeType, volume, groundCoffee, dilution);
            RecipeInfoAndNameInput.DefaultName = defaultName;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Total volume is the brewing volume text plus the dilution volume in ml, rounded to one
    /// decimal. A basket threshold of 180 g picks the basket count. For example, 60 g/l over 500
    /// gives 30 g and basket "1", while 60 g/l over 3500 gives 210 g and basket "2". Any parse
    /// failure leaves the previous display unchanged.
    /// </summary>
    void UpdateBrewInfoAndRecommendations()
    {
        try
        {
            var volume = Convert.ToDouble(VolumeValueInput.Value);
            var dilutionVolume = DilutionInput.GetDilutionVolumeInMl();
            RecipeInfoAndNameInput.TotalVolume = $"{Math.Round((volume + dilutionVolume), 1)}{UnitConverter.ToString(UnitManager.Instance.VolumeUnit) }";

            var groundCoffee = Convert.ToDouble(GroundCoffeeValueInput.Value);
            var totalCoffeeAmount = CalculateTotalCoffeeAmount(groundCoffee, volume);
            RecipeInfoAndNameInput.Coffee = $"{Math.Round(totalCoffeeAmount, 1)}g";


            if(totalCoffeeAmount <= 180)
            {
                RecipeInfoAndNameInput.BrewBasket = "1";
            }
            else
            {
                RecipeInfoAndNameInput.BrewBasket = "2";
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Ground coffee is a rate per litre, so it is multiplied by the volume and divided by 1000.
    /// For example, 65 g/l over 1000 gives 65 g. An ounce volume is converted to the gram unit
    /// first.
    /// </summary>
    double CalculateTotalCoffeeAmount(double groundCoffee, double brewVolume)
    {
        if (UnitManager.Instance.VolumeUnit == VolumeUnits.unze)
        {
            brewVolume = UnitValueConverter.ConvertVolumeValue(brewVolume, VolumeUnits.gram);
        }

        return (groundCoffee * brewVolume) / 1000;
    }



    /// <summary>
    /// Uses the same close-then-notify order as a successful save.
    /// </summary>
    void CloseButtonClicked()
    {
        Close();
        Closed();
    }

}
