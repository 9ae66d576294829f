/*
 * Backs a brew input form where a brew ratio entry and a target water volume entry feed a coffee
 * and blooming-water recommendation. Each input's change handler sets that input's validity and
 * then recalculates. The recommendation is recomputed only while both inputs are valid; otherwise
 * the last shown values stay. A volume inside the value manager's range is also passed on to
 * listeners through VolumeChanged. The form also holds a recipe name and a beverage type selector
 * that starts on coffee.
 */
using Tone.Recipe.Models;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;
using Tone.UI.MAUI.Services;
using Tone.Recipe.Values.Touch03;


namespace Tone.UI.MAUI.ViewModels.Touch03.AdvancedMenu.Controls;


public class BrewInputViewModel : BaseViewModel
{
    private AdvancedRecipeValueManager mValueManager = new AdvancedRecipeValueManager();


    private RecipeValueInputViewModel _brewRatio;
    public RecipeValueInputViewModel BrewRatio
    {
        get => _brewRatio; 
        set { if (Equals(_brewRatio, value)) return; _brewRatio = value; OnPropertyChanged(); }
    }


    private VolumeValueInputViewModel _targetWater;
    public VolumeValueInputViewModel TargetWater 
    { 
        get => _targetWater; 
        set { if (Equals(_targetWater, value)) return; _targetWater = value; OnPropertyChanged(); }
    }


    /// <summary>
    /// A public delegate field that starts as a no-op, so Invoke needs no null check; IsVolumeValid
    /// raises it only for in-range volumes.
    /// </summary>
    public System.Action<double> VolumeChanged = (double volume) => {};


    private double _totalTime = 123.0;
    public double TotalTime 
    { 
        get => _totalTime;
        set { if (_totalTime == value) return; _totalTime = value; OnPropertyChanged(); }
    }


    /// <summary>
    /// These starting values stay on screen until UpdateRecommendation runs with both inputs valid
    /// and replaces them.
    /// </summary>
    private int _coffeeRecommendation = 42;
    public int CoffeeRecommendation 
    { 
        get => _coffeeRecommendation;
        // Recommendation is built from both numbers, so each setter also raises a change for it.
        set { if (_coffeeRecommendation == value) return; _coffeeRecommendation = value; OnPropertyChanged(nameof(Recommendation)); OnPropertyChanged(); }
    }

    private int _bloomingWaterRecommendation = 122;
    public int BloomingWaterRecommendation 
    { 
        get => _bloomingWaterRecommendation;
        set { if (_bloomingWaterRecommendation == value) return; _bloomingWaterRecommendation = value; OnPropertyChanged(nameof(Recommendation)); OnPropertyChanged(); }
    }

    /// <summary>
    /// Read-only text that is recomputed on each get from the two recommendation properties; it has
    /// no field of its own.
    /// </summary>
    public string Recommendation => $"coffee {CoffeeRecommendation}g / water blooming {BloomingWaterRecommendation}g";
    

    private string _recipeNameInput = "";
    public string RecipeNameInput 
    { 
        get => _recipeNameInput; 
        set { if (string.Equals(_recipeNameInput, value)) return; _recipeNameInput = value; OnPropertyChanged(); }
    }


    private BeverageTypeSelectorViewModel _beverageTypeSelector;
    public BeverageTypeSelectorViewModel BeverageTypeSelector
    {
        get => _beverageTypeSelector; 
        set { if (Equals(_beverageTypeSelector, value)) return; _beverageTypeSelector = value; OnPropertyChanged(); }
    }


    public BrewInputViewModel(double targetVolume)
    {
        BrewRatio = new RecipeValueInputViewModel();
        BrewRatio.Unit = "";
        // A limit of two characters keeps the ratio at 99 or below when typed.
        BrewRatio.MaxLength = 2;
        BrewRatio.Value = "16";
        BrewRatio.InputChanged += BrewRatioChanged;
        TargetWater = new VolumeValueInputViewModel(targetVolume);
        TargetWater.MaxLength = 4;
        TargetWater.VolumeChanged += TargetWaterChanged;

        // Runs the calculation once with the initial "16" ratio and the given volume; if either
        // input is not marked valid at this point, the defaults 42 and 122 remain.
        UpdateRecommendation();

        BeverageTypeSelector = new BeverageTypeSelectorViewModel(BeverageTypes.coffee);
    }


    private void BrewRatioChanged()
    {
        bool isInputValid = false;
        // A ratio that fails the positive-numeric check is marked invalid, and the recommendation
        // keeps its previous numbers instead of being cleared.
        if (NumericInputValidator.IsPositivNumeric(BrewRatio.Value))
        {
            isInputValid = true;
        }

        BrewRatio.IsInputValid = isInputValid;
        UpdateRecommendation();
    }

    private void TargetWaterChanged()
    {
        TargetWater.IsInputValid = IsVolumeValid(TargetWater.Volume);
        UpdateRecommendation();
    }

    /// <summary>
    /// Accepts a volume inside the inclusive min/max of AdvancedRecipeValueManager. Raising
    /// VolumeChanged here means listeners only ever receive in-range volumes, and only when the
    /// target water input changes.
    /// </summary>
    private bool IsVolumeValid(double volume)
    {
        bool isInputValid = false;
        if (volume <= mValueManager.MaxVolume && volume >= mValueManager.MinVolume)
        {
            isInputValid = true;
            VolumeChanged.Invoke(volume);
        }
        return isInputValid;
    }

    private void UpdateRecommendation()
    {
        if (BrewRatio.IsInputValid && TargetWater.IsInputValid)
        {
            // Parsing relies on the ratio having passed the positive-numeric check. Example: a
            // volume of 320 at ratio 16 gives Math.Round(20.0) = 20 g of coffee and 3 × 20 = 60 g
            // of blooming water, while 250 at 16 gives 15.625, which rounds to 16 g and 48 g.
            double ratio = double.Parse(BrewRatio.Value);
            CoffeeRecommendation = (int)Math.Round(TargetWater.Volume / ratio);
            BloomingWaterRecommendation = 3 * CoffeeRecommendation;
        }
    }
}
