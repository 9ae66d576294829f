/*
 * Drives the Touch04 service menu for a single machine chosen in the shared machine list. With
 * exactly one machine selected, it fills the parameter display and correction controls from that
 * machine's model and enables the inputs; with none or several selected, it resets the view to
 * defaults and disables the inputs. Change events from the sub-view-models reach private handlers,
 * which compare the new value with the selected machine's model and send a parameter only when it
 * differs. Auto-calibration offsets are added to the flow correction input and are not sent
 * directly.
 */
using Microsoft.Maui.Storage;
using System;
using Tone.Machine.New;
using Tone.UI.MAUI.Services.Service.Touch04;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Service.Controls;
using Tone.UI.MAUI.ViewModels.Service.Touch04.Controls;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch04;

namespace Tone.UI.MAUI.ViewModels.Service.Touch04
{
    public class Touch04ServiceMenuViewModel : MenuViewModel
    {
        /// <summary>
        /// Sends every parameter change and is also handed to the firmware update menu.
        /// </summary>
        private readonly ToneMachineManagerBase mMachineManager;

        /// <summary>
        /// Set only while exactly one machine is selected. Each send handler does nothing while it
        /// is null.
        /// </summary>
        private ToneMachineViewModel? mSelectedMachine;



        private MachineListViewModel? _MachineList;

        public MachineListViewModel? MachineList
        {
            get { return _MachineList; }
            set
            {
                if (object.Equals(_MachineList, value))
                    return;
                _MachineList = value;
                OnPropertyChanged(nameof(MachineList));
            }
        }



        private ParameterViewModel? _ParameterView;

        public ParameterViewModel? ParameterView
        {
            get { return _ParameterView; }
            set
            {
                if (object.Equals(_ParameterView, value))
                    return;
                _ParameterView = value;
                OnPropertyChanged(nameof(ParameterView));
            }
        }



        private TwoWayToggleButtonViewModel? _BasketLockingOnOffButton;

        public TwoWayToggleButtonViewModel? BasketLockingOnOffButton
        {
            get { return _BasketLockingOnOffButton; }
            set
            {
                if (object.Equals(_BasketLockingOnOffButton, value))
                    return;
                _BasketLockingOnOffButton = value;
                OnPropertyChanged(nameof(BasketLockingOnOffButton));
            }
        }



        private bool _IsBasketLockingParameterVisible = false;

        public bool IsBasketLockingParameterVisible
        {
            get { return _IsBasketLockingParameterVisible; }
            set
            {
                if (_IsBasketLockingParameterVisible == value)
                    return;
                _IsBasketLockingParameterVisible = value;
                OnPropertyChanged(nameof(IsBasketLockingParameterVisible));
            }
        }



        private FlowAutoCalibrationViewModel? _FlowAutoCalibration;

        public FlowAutoCalibrationViewModel? FlowAutoCalibration
        {
            get { return _FlowAutoCalibration; }
            set
            {
                if (object.Equals(_FlowAutoCalibration, value))
                    return;
                _FlowAutoCalibration = value;
                OnPropertyChanged(nameof(FlowAutoCalibration));
            }
        }



        private FlowCorrectionViewModel? _FlowCorrection;

        public FlowCorrectionViewModel? FlowCorrection
        {
            get { return _FlowCorrection; }
            set
            {
                if (object.Equals(_FlowCorrection, value))
                    return;
                _FlowCorrection = value;
                OnPropertyChanged(nameof(FlowCorrection));
            }
        }



        private TemperatureCorrectionViewModel? _TemperatureCorrection;

        public TemperatureCorrectionViewModel? TemperatureCorrection
        {
            get { return _TemperatureCorrection; }
            set
            {
                if (object.Equals(_TemperatureCorrection, value))
                    return;
                _TemperatureCorrection = value;
                OnPropertyChanged(nameof(TemperatureCorrection));
            }
        }



        private LocationInformationViewModel? _LocationInformation;

        public LocationInformationViewModel? LocationInformation
        {
            get { return _LocationInformation; }
            set
            {
                if (object.Equals(_LocationInformation, value))
                    return;
                _LocationInformation = value;
                OnPropertyChanged(nameof(LocationInformation));
            }
        }



        private ClickButtonViewModel? _FirmwareUpdateButton;

        public ClickButtonViewModel? FirmwareUpdateButton
        {
            get { return _FirmwareUpdateButton; }
            set
            {
                if (object.Equals(_FirmwareUpdateButton, value))
                    return;
                _FirmwareUpdateButton = value;
                OnPropertyChanged(nameof(FirmwareUpdateButton));
            }
        }



        private FirmwareUpdateMenuViewModel? _FirmwareUpdateMenu;

        public FirmwareUpdateMenuViewModel? FirmwareUpdateMenu
        {
            get { return _FirmwareUpdateMenu; }
            set
            {
                if (object.Equals(_FirmwareUpdateMenu, value))
                    return;
                _FirmwareUpdateMenu = value;
                OnPropertyChanged(nameof(FirmwareUpdateMenu));
            }
        }



        public Touch04ServiceMenuViewModel(ToneMachineManagerBase machineManager, MachineListViewModel machineList)
        {
            mMachineManager = machineManager;

            MachineList = machineList;
            MachineList.SelectedMachinesChanged += ManageChanges;

            ParameterView = new ParameterViewModel();

            BasketLockingOnOffButton = new TwoWayToggleButtonViewModel();
            // The left toggle position means basket locking on and the right means off;
            // ShowToneMachine uses the same mapping.
            BasketLockingOnOffButton.LeftClicked += () => BasketLockingChanged(true);
            BasketLockingOnOffButton.RightClicked += () => BasketLockingChanged(false);

            FlowAutoCalibration = new FlowAutoCalibrationViewModel();
            // Auto-calibration results go to AddAutoCalibrationValue, which adds them to the flow
            // correction input instead of sending them.
            FlowAutoCalibration.Calibrated += AddAutoCalibrationValue;

            FlowCorrection = new FlowCorrectionViewModel();
            FlowCorrection.FlowCalibrationChanged += FlowCalibrationChanged;

            TemperatureCorrection = new TemperatureCorrectionViewModel();
            TemperatureCorrection.TemperatureCalibrationChanged += TemperatureCalibrationChanged;

            LocationInformation = new LocationInformationViewModel();
            LocationInformation.InfosChanged += LocationInformationChanged;

            FirmwareUpdateButton = new ClickButtonViewModel("update firmware");
            // The lambda reads FirmwareUpdateMenu and mSelectedMachine only at click time, so
            // assigning the menu on the next line still works. The button is enabled only while
            // one machine is selected, which is when mSelectedMachine is set.
            FirmwareUpdateButton.Clicked += () => FirmwareUpdateMenu.Open(mSelectedMachine.Model.MachineIdentifier);

            FirmwareUpdateMenu = new FirmwareUpdateMenuViewModel(machineManager, new Touch04FirmwareService());

            // Everything starts disabled until the machine list reports a single selection.
            DisableInputs();
        }



        public override void Close()
        {
            IsOpen = false;
        }

        public override void Open()
        {
            IsOpen = true;

            // Opening the menu also opens the machine list, whose selection events drive the rest
            // of this view.
            MachineList.Open();
        }

        public override void Collapse()
        {
            IsOpen = false;
        }



        /// <summary>
        /// Receives the full selection after each change. Selecting one machine shows it and
        /// enables the inputs; adding a second makes the length 2, so the view is cleared and
        /// everything is disabled.
        /// </summary>
        private void ManageChanges(ToneMachineViewModel[] selectedMachines)
        {
            if (selectedMachines.Length == 1)
            {
                UpdateSelectedMachine(selectedMachines[0]);
                EnableInputs();
            }
            else
            {
                // Cleared before ClearView, so any change handler that runs while the defaults are
                // written finds no machine and sends nothing.
                mSelectedMachine = null;

                ClearView();
                DisableInputs();
            }
        }



        private void UpdateSelectedMachine(ToneMachineViewModel selectedMachine)
        {
            ShowToneMachine(selectedMachine.Model);
            mSelectedMachine = selectedMachine;
        }



        private void EnableInputs()
        {
            IsBasketLockingParameterVisible = true;

            // FlowAutoCalibration.Enable restores its saved calibration flag instead of forcing it
            // on.
            FlowAutoCalibration.Enable();
            FlowCorrection.Enable();
            TemperatureCorrection.Enable();

            FirmwareUpdateButton.IsEnabled = true;
        }

        private void DisableInputs()
        {
            IsBasketLockingParameterVisible = false;

            FlowAutoCalibration.Disable();
            FlowCorrection.Disable();
            TemperatureCorrection.Disable();

            FirmwareUpdateButton.IsEnabled = false;
        }

        /// <summary>
        /// Resets both flow and both temperature calibration displays to 1 and blanks the location
        /// fields. The basket locking toggle keeps its position and is only hidden by
        /// DisableInputs.
        /// </summary>
        private void ClearView()
        {
            ParameterView.ClearValues();

            FlowCorrection.SetFlowCalibration(0, 1);
            FlowCorrection.SetFlowCalibration(1, 1);

            TemperatureCorrection.SetTemperatureCalibration(0, 1);
            TemperatureCorrection.SetTemperatureCalibration(1, 1);

            LocationInformation.Update(string.Empty, string.Empty, string.Empty);
        }



        private void ShowToneMachine(ToneMachineModel machine)
        {
            // Throws InvalidCastException if the model is not a Touch04MachineModel.
            Touch04MachineModel touch04Machine = (Touch04MachineModel)machine;

            ParameterView.UpdateValues(
                touch04Machine.SerialNumber,
                touch04Machine.MacAddress,
                touch04Machine.FirmwareVersion,
                touch04Machine.BootloaderVersion,
                touch04Machine.TotalBeverageVolumeInMl,
                touch04Machine.BeverageCount,
                touch04Machine.EFastCalibrationValue1,
                touch04Machine.EFastCalibrationValue2,
                touch04Machine.IpAddress,
                touch04Machine.DecalcifyCount,
                touch04Machine.VolumeSinceDecalcify,
                touch04Machine.VolumeBetweenDecalcify
                );

            // BasketLocking true selects the left position, which means on.
            if (touch04Machine.BasketLocking == true)
                BasketLockingOnOffButton.SelectLeft();
            else
                BasketLockingOnOffButton.SelectRight();

            // Index 0 maps to the machine's first calibration value and index 1 to the second, the
            // same mapping the change handlers use when sending.
            FlowCorrection.SetFlowCalibration(0, touch04Machine.FlowCalibrationValue1);
            FlowCorrection.SetFlowCalibration(1, touch04Machine.FlowCalibrationValue2);

            TemperatureCorrection.SetTemperatureCalibration(0, touch04Machine.TemperatureCalibrationValue1);
            TemperatureCorrection.SetTemperatureCalibration(1, touch04Machine.TemperatureCalibrationValue2);

            LocationInformation.Update(machine.Name, machine.Location, machine.Address);
        }



        /// <summary>
        /// Receives the index and offset from FlowAutoCalibration and adds the offset to that
        /// flowmeter's current factor in FlowCorrection.
        /// </summary>
        private void AddAutoCalibrationValue(int index, double value)
        {
            FlowCorrection.AddAutoCalibrationValue(index, value);

            if (FlowCorrection.FlowCalibrationValueInputs[index].IsInputValid == false)
                FlowAutoCalibration.IsCalibrationEnabled = true;
        }

        /// <summary>
        /// As an async void event handler, its caller does not wait for the sends, and exceptions
        /// from SendAsync are not returned to the caller. The name is sent on its own, while
        /// location and address always travel together in one LocationParameter when either of them
        /// differs from the selected machine.
        /// </summary>
        private async void LocationInformationChanged()
        {
            if (mSelectedMachine != null)
            {
                if (LocationInformation.Name != mSelectedMachine.Name)
                {
                    NameParameter nameParameter = new NameParameter(LocationInformation.Name);
                    await mMachineManager.SendAsync(mSelectedMachine.Model.MachineIdentifier, nameParameter);
                }

                if (LocationInformation.Location != mSelectedMachine.Location || LocationInformation.Address != mSelectedMachine.Address)
                {
                    LocationParameter locationParameter = new LocationParameter(LocationInformation.Location, LocationInformation.Address);
                    await mMachineManager.SendAsync(mSelectedMachine.Model.MachineIdentifier, locationParameter);
                }
            }
        }

        /// <summary>
        /// Sends only when the value differs exactly from the model's stored value for that
        /// flowmeter. Index 0 uses FlowCalibrationIdentifier1 and index 1 uses
        /// FlowCalibrationIdentifier2; any other index is ignored.
        /// </summary>
        private async void FlowCalibrationChanged(int index, double value)
        {
            if (mSelectedMachine != null)
            {
                Touch04MachineModel touch04Machine = (Touch04MachineModel)mSelectedMachine.Model;

                if (index == 0 && value != touch04Machine.FlowCalibrationValue1)
                {
                    FlowCalibrationParameter flowCalibrationParameter = new FlowCalibrationParameter(ParameterIdentifiers.FlowCalibrationIdentifier1, value);
                    await mMachineManager.SendAsync(mSelectedMachine.Model.MachineIdentifier, flowCalibrationParameter);
                }
                else if (index == 1 && value != touch04Machine.FlowCalibrationValue2)
                {
                    FlowCalibrationParameter flowCalibrationParameter = new FlowCalibrationParameter(ParameterIdentifiers.FlowCalibrationIdentifier2, value);
                    await mMachineManager.SendAsync(mSelectedMachine.Model.MachineIdentifier, flowCalibrationParameter);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as FlowCalibrationChanged, using
        /// Touch04TemperatureCalibrationParameter and the temperature identifiers for index 0 and
        /// 1.
        /// </summary>
        private async void TemperatureCalibrationChanged(int index, double value)
        {
            if (mSelectedMachine != null)
            {
                Touch04MachineModel touch04Machine = (Touch04MachineModel)mSelectedMachine.Model;

                if (index == 0 && value != touch04Machine.TemperatureCalibrationValue1)
                {
                    Touch04TemperatureCalibrationParameter temperatureCalibrationParameter = new Touch04TemperatureCalibrationParameter(ParameterIdentifiers.TemperatureCalibrationIdentifier1, value);
                    await mMachineManager.SendAsync(mSelectedMachine.Model.MachineIdentifier, temperatureCalibrationParameter);
                }
                else if (index == 1 && value != touch04Machine.TemperatureCalibrationValue2)
                {
                    Touch04TemperatureCalibrationParameter temperatureCalibrationParameter = new Touch04TemperatureCalibrationParameter(ParameterIdentifiers.TemperatureCalibrationIdentifier2, value);
                    await mMachineManager.SendAsync(mSelectedMachine.Model.MachineIdentifier, temperatureCalibrationParameter);
                }
            }
        }

        /// <summary>
        /// Clicking the position that is already active sends nothing, because the value equals the
        /// model's BasketLocking. The manager is cast to Touch04MachineManager to send the
        /// BasketLockingParameter, and a manager of another type makes that cast throw inside this
        /// async void handler.
        /// </summary>
        private async void BasketLockingChanged(bool enable)
        {
            if (mSelectedMachine != null)
            {
                Touch04MachineModel touch04Machine = (Touch04MachineModel)mSelectedMachine.Model;

                if (enable != touch04Machine.BasketLocking)
                {
                    BasketLockingParameter basketLockingParameter = new BasketLockingParameter(enable);
                    await ((Touch04MachineManager)mMachineManager).SendAsync(mSelectedMachine.Model.MachineIdentifier, basketLockingParameter);
                }
            }
        }
    }
}
