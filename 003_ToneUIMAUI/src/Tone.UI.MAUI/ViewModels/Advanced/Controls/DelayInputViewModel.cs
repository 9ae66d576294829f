/*
 * Holds one delay input, shown in seconds and limited to two characters, for an advanced recipe
 * editor. Each edit of that input runs a check: the text must pass the positive-number validator,
 * and its whole-number part must lie in the manager's minimum-to-maximum delay range. The result
 * is stored on the input itself, and callers hear about the edit through InputChanged only when it
 * passes.
 */
using Tone.Recipe.Values;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;
using Tone.UI.MAUI.Services;

namespace Tone.UI.MAUI.ViewModels.Bases.Advanced.Controls;

public class DelayInputViewModel : BaseViewModel
{
    #region attributes
    #region private
    #region logical
    private AdvancedRecipeValueManagerBase mValueManager;
    #endregion
    #region ui
    private RecipeValueInputViewModel delay;
    #endregion
    #endregion
    #region public
    #region getter for the ui
    public bool IsValid
    {
        get { return (Delay.IsInputValid); }
    }
    public RecipeValueInputViewModel Delay
    {
        get => delay;
        set
        {
            if (!Equals(delay, value))
            {
                delay = value;

                // IsValid reads from the current Delay, so replacing Delay also changes it.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Delay));
            }
        }
    }
    #endregion
    #endregion
    #region action
    /// <summary>
    /// Starts as an empty action, so the Invoke call works before anyone subscribes.
    /// </summary>
    public Action InputChanged = new(() => { });
    #endregion
    #endregion

    public DelayInputViewModel(AdvancedRecipeValueManagerBase advancedRecipeValueManager,double delay)
    {
        #region init val model
        mValueManager = advancedRecipeValueManager;
        #endregion
        #region init vm
        Delay = new();
        Delay.Unit = "s";
        Delay.MaxLength = 2;
        Delay.Value = delay.ToString();
        Delay.InputChanged += ValidateDelayInput;
        #endregion
    }
    #region private method
    #region logical
    #region general
    private void EnableAll()
    {
        Delay.IsEnabled = true;
    }
    private void DisableAll()
    {
        Delay.IsEnabled = false;
    }
    #endregion
    #region validation
    private void ValidateDelayInput()
    {
        bool isDelayValid = false;

        // The numeric check runs first and short-circuits, so Parse only sees accepted text; the
        // cast truncates, e.g. 3.7 becomes 3.
        if (NumericInputValidator.IsPositivNumeric(Delay.Value) && IsDelayTimeValid((int)double.Parse(Delay.Value)))
        {
            isDelayValid = true;
           
        }

        Delay.IsInputValid = isDelayValid;

        if (isDelayValid)
        {
            InputChanged.Invoke();
        }
    }
    private bool IsDelayTimeValid(int delay)
    {
        bool isDelayTimeValid = false;

        // Both bounds are inclusive.
        if (delay <= mValueManager.MaxDelayTime && delay >= mValueManager.MinDelayTime)
        {
            isDelayTimeValid = true;
        }

        return isDelayTimeValid;
    }
    #endregion
    #endregion
    #endregion
}
