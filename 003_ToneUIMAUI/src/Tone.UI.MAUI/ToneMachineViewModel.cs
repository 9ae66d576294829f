/*
 * Represents one machine in a selectable list. It wraps a machine model, mirrors its name, serial
 * number, location and address into bindable properties, and toggles a selection flag through a
 * bound command. Toggling updates an opacity value that shows the selection and raises Clicked
 * with the instance so a parent can react. Instances sort by name.
 */
#nullable enable
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;
using Tone.Machine.New;

namespace Tone.UI.MAUI;

public class ToneMachineViewModel : BaseViewModel, IComparable<ToneMachineViewModel>
{
    private ToneMachineModel mMachineModel;
    private bool mSelected = false;

    private string mName;
    private string mSerialNumber;
    private string mLocation;
    private string mAddress;
    /// <summary>
    /// The IsSelected setter keeps this at 1 when selected and 0 when not. Its default of 0 matches
    /// the unselected default.
    /// </summary>
    private double mSelectedOpacity;

    // ----------------------------------------------------------------

    public bool IsSelected
    {
        get => mSelected;
        set
        {
            if (mSelected == value)
            {
                return;
            }

            mSelected = value;
            OnPropertyChanged(nameof(IsSelected));

            if (mSelected)
            {
                SelectedOpacity = 1;
            }
            else
            {
                SelectedOpacity = 0;
            }
        }
    }

    public string Name
    {
        get => mName;
        set
        {
            if (string.Equals(mName, value))
            {
                return;
            }

            mName = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string SerialNumber
    {
        get => mSerialNumber;
        set
        {
            if (string.Equals(mSerialNumber, value))
            {
                return;
            }

            mSerialNumber = value;
            OnPropertyChanged(nameof(SerialNumber));
        }
    }

    public string Location
    {
        get => mLocation;
        set
        {
            if (string.Equals(mLocation, value))
            {
                return;
            }

            mLocation = value;
            OnPropertyChanged(nameof(Location));
        }
    }

    public string Address
    {
        get => mAddress;
        set
        {
            if (string.Equals(mAddress, value))
            {
                return;
            }

            mAddress = value;
            OnPropertyChanged(nameof(Address));
        }
    }

    public double SelectedOpacity
    {
        get => mSelectedOpacity;
        set
        {
            if (mSelectedOpacity == value)
            {
                return;
            }

            mSelectedOpacity = value;
            OnPropertyChanged(nameof(SelectedOpacity));
        }
    }

    public ToneMachineModel Model
    {
        get => mMachineModel;
        set
        {
            if (Equals(mMachineModel, value))
            {
                return;
            }

            mMachineModel = value;
            OnPropertyChanged(nameof(Model));

            // The display fields are copied only here. Later changes inside the same model object
            // are not reflected unless Model is set to a value that is not equal to the current
            // one.
            Name = mMachineModel.Name;
            SerialNumber = mMachineModel.SerialNumber;
            Location = mMachineModel.Location;
            Address = mMachineModel.Address;
        }
    }

    public Command SelectedCommand { get; }

    // ----------------------------------------------------------------

    public event Action<ToneMachineViewModel> Clicked = (toneMachine) => { };

    // ----------------------------------------------------------------

    public ToneMachineViewModel(ToneMachineModel machineModel)
    {
        // Assigning through the property rather than the field fills the display fields from the
        // model.
        Model = machineModel;
        
        SelectedCommand = new Command(MaschineClicked);
    }

    public int CompareTo(ToneMachineViewModel? compareToneMachineViewModel)
    {
        // A null argument sorts before this instance. Otherwise the order follows string
        // comparison of the names, so "Alpha" comes before "Beta".
        return compareToneMachineViewModel == null ? 1 : Name.CompareTo(compareToneMachineViewModel.Name);
    }

    private void MaschineClicked()
    {
        // Selection is toggled before Clicked fires, so handlers see the new state.
        IsSelected = !IsSelected;

        Clicked(this);
    }
}
