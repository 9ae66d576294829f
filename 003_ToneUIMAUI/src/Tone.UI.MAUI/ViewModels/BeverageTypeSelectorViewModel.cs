using Tone.Recipe.Database.Settings;
using Tone.Recipe.Models;

namespace Tone.UI.MAUI;

/// <summary>
/// Keeps the coffee and tea buttons mutually exclusive and mirrors the choice in
/// SelectedBeverageType.
/// </summary>
public class BeverageTypeSelectorViewModel: BaseViewModel
{
    private BeverageTypes mBeverageType;
    private SelectionButtonViewModel mCoffeeButton;
    private SelectionButtonViewModel mTeaButton;

    /// <summary>
    /// Holds the currently selected beverage type.
    /// </summary>
    public BeverageTypes SelectedBeverageType
    {
        get
        {
            return mBeverageType;
        }
        set
        {
            if(mBeverageType==value)
                return;
            mBeverageType = value;
            OnPropertyChanged(nameof(SelectedBeverageType));
        }
    }

    /// <summary>
    /// Button view model for the selection of the beverage.
    /// </summary>
    public SelectionButtonViewModel CoffeeButton { get { return mCoffeeButton; }
        set
        {
            if(object.Equals(mCoffeeButton, value))
                return;
            mCoffeeButton = value;
            OnPropertyChanged(nameof(CoffeeButton));
        }
    }

    /// <summary>
    /// Button view model for the selection of the beverage.
    /// </summary>
    public SelectionButtonViewModel TeaButton { get { return mTeaButton; }
        set
        {
            if(object.Equals(mTeaButton, value))
                return;
            mTeaButton = value;
            OnPropertyChanged(nameof(TeaButton));
        }
    }

    public BeverageTypeSelectorViewModel(BeverageTypes bevarageType)
    {
        // Set before the buttons are built, and the click handlers are attached last, so building
        // the buttons raises no selection callbacks.
        SelectedBeverageType = bevarageType;
        
        // Any value other than coffee starts with the tea button selected.
        if (SelectedBeverageType == BeverageTypes.coffee)
        {
            CoffeeButton= new SelectionButtonViewModel("coffee", true);
            TeaButton = new SelectionButtonViewModel("tea", false);
        }
        else
        {
            CoffeeButton= new SelectionButtonViewModel("coffee",false);
            TeaButton = new SelectionButtonViewModel("tea", true);
        }

        // Init callbacks
        CoffeeButton.Clicked += CoffeeSelected;
        TeaButton.Clicked += TeaSelected;
        
    }

    /// <summary>
    /// Called when the Coffee button was clicked.
    /// The internal selection gets changed
    /// and the Toggle button is deselected if selected.
    /// </summary>
    /// <param name="button"></param>
    private void CoffeeSelected(SelectionButtonViewModel button)
    {
        // Only the other button is cleared here. This handler does not change the clicked button's
        // IsSelected and does not use the button argument.
        SelectedBeverageType = BeverageTypes.coffee;
        TeaButton.IsSelected = false;
    }

    /// <summary>
    /// Called when the Tea button was clicked.
    /// The internal selection gets changed
    /// and the Coffe button is deselected if selected.
    /// </summary>
    /// <param name="button"></param>
    private void TeaSelected(SelectionButtonViewModel button)
    {
        // Same rule as CoffeeSelected, mirrored for tea.
        SelectedBeverageType = BeverageTypes.tea;
        CoffeeButton.IsSelected = false;
    }
}
