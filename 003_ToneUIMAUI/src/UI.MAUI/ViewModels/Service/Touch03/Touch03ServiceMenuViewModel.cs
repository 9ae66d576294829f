/*
 * Runs the Touch03 service menu. It listens to the machine list, and when exactly one machine is
 * selected it loads that machine's parameters, calibrations and location into the child view
 * models and enables the inputs. Edits in the child view models come back through their events and
 * go to the machine through the machine manager, addressed by serial number. Each send sets
 * mIsUpdating, which makes the next single-machine selection notification skip reloading the view.
 * Any other selection count clears the view and locks the inputs, and the menu starts locked.
 */
using Tone.Machine.New;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Service.Controls;
using Tone.UI.MAUI.ViewModels.Service.Touch03.Controls;
using Tone.UI.MAUI.Services.Service.Touch03;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch03;


namespace Tone.UI.MAUI.ViewModels.Service.Touch03
{
    public class Touch03ServiceMenuViewModel : MenuViewModel
    {
        //--- fields ---

        private bool mIsUpdating = false;
        private ToneMachineManagerBase mMachineManager;
        /// <summary>
        /// The machine whose data is shown; null whenever zero or several machines are selected.
        /// The send handlers and the firmware button read it.
        /// </summary>
        private ToneMachineViewModel mSelectedMachine;

        //--- properties ---

        private MachineListViewModel mMachineList;
        public MachineListViewModel MachineList
        {
            get { return mMachineList; }
            set
            {
                if (Equals(MachineList, value))
                    return;

                mMachineList = value;
                OnPropertyChanged(nameof(MachineList));
            }
        }

        private ParameterViewModel mParameterView;
        public ParameterViewModel ParameterView
        {
            get { return mParameterView; }
            set
            {
                if (Equals(ParameterView, value))
                    return;

                mParameterView = value;
                OnPropertyChanged(nameof(ParameterView));
            }
        }

        private FlowAutoCalibrationViewModel mFlowAutoCalibration;
        public FlowAutoCalibrationViewModel FlowAutoCalibration
        {
            get { return mFlowAutoCalibration; }
            set
            {
                if (Equals(FlowAutoCalibration, value))
                    return;

                mFlowAutoCalibration = value;
                OnPropertyChanged(nameof(FlowAutoCalibration));
            }
        }

        private ValueCorrectionViewModel mValueCorrection;
        public ValueCorrectionViewModel ValueCorrection
        {
            get { return mValueCorrection; }
            set
            {
                if (Equals(ValueCorrection, value))
                    return;

                mValueCorrection = value;
                OnPropertyChanged(nameof(ValueCorrection));
            }
        }

        private LocationInformationViewModel mLocationInformation;
        public LocationInformationViewModel LocationInformation
        {
            get { return mLocationInformation; }
            set
            {
                if (Equals(LocationInformation, value))
                    return;

                mLocationInformation = value;
                OnPropertyChanged(nameof(LocationInformation));
            }
        }

        private ClickButtonViewModel mFirmwareUpdateButton;
        public ClickButtonViewModel FirmwareUpdateButton
        {
            get { return mFirmwareUpdateButton; }
            set
            {
                if (Equals(FirmwareUpdateButton, value))
                    return;

                mFirmwareUpdateButton = value;
                OnPropertyChanged(nameof(FirmwareUpdateButton));
            }
        }

        private FirmwareUpdateMenuViewModel mFirmwareUpdateMenu;
        public FirmwareUpdateMenuViewModel FirmwareUpdateMenu
        {
            get { return mFirmwareUpdateMenu; }
            set
            {
                if (Equals(FirmwareUpdateMenu, value))
                    return;

                mFirmwareUpdateMenu = value;
                OnPropertyChanged(nameof(FirmwareUpdateMenu));
            }
        }

        //--- constructors ---

        public Touch03ServiceMenuViewModel(ToneMachineManagerBase machineManager, MachineListViewModel machineList)
        {
            mMachineManager = machineManager;

            MachineList = machineList;
            MachineList.SelectedMachinesChanged += (ToneMachineViewModel[] selectedMachines) => ManageChanges(selectedMachines);

            ParameterView = new ParameterViewModel();

            FlowAutoCalibration = new FlowAutoCalibrationViewModel();
            FlowAutoCalibration.Calibrated += AddAutoCalibrationValue;

            ValueCorrection = new ValueCorrectionViewModel();
            ValueCorrection.FlowCalibrationChanged += FlowCalibrationChanged;
            ValueCorrection.TemperatureCalibrationChanged += TemperatureCalibrationChanged;

            LocationInformation = new LocationInformationViewModel();
            LocationInformation.InfosChanged += LocationInformationChanged;

            FirmwareUpdateButton = new ClickButtonViewModel("update firmware");
            // The lambda reads FirmwareUpdateMenu and mSelectedMachine only when clicked, so it
            // works even though the menu is created on the next line; the button is enabled only
            // while one machine is selected.
            FirmwareUpdateButton.Clicked += () => FirmwareUpdateMenu.Open(mSelectedMachine.Model.MachineIdentifier);

            FirmwareUpdateMenu = new FirmwareUpdateMenuViewModel(machineManager, new Touch03FirmwareService());

            // Inputs stay locked until the first single-machine selection; this call also stores
            // the auto-calibration button's initial true state as its backup.
            DisableInputs();
        }

        /// <summary>
        /// Close and Collapse both only hide the menu; neither clears the selection or the view.
        /// </summary>
        public override void Close()
        {
            IsOpen = false;
        }

        public override void Open()
        {
            IsOpen = true;
            MachineList.Open();
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        //--- private behaviour ---

        private void ManageChanges(ToneMachineViewModel[] selectedMachines)
        {
            // Only a single selection can be edited. Example: after a calibration send sets
            // mIsUpdating, the next one-machine event clears the flag and keeps the view, and the
            // event after that reloads it.
            if (selectedMachines.Length == 1)
            {
                if (mIsUpdating)
                    mIsUpdating = false;
                else
                    UpdateSelectedMachine(selectedMachines[0]);
                EnableInputs();
            }
            else
            {
                // Zero or several machines: the flag is dropped so that a later single selection
                // always reloads.
                mIsUpdating = false;
                mSelectedMachine = null;
                ClearView();
                DisableInputs();
            }
        }

        private void UpdateSelectedMachine(ToneMachineViewModel selectedMachine)
        {
            try
            {
                // The cast throws for models that are not Touch03MachineModel, and the catch then
                // shows only the fields every ToneMachineModel has; an exception inside
                // ShowMachine also ends up in that fallback.
                var machine = (Touch03MachineModel)selectedMachine.Model;

                ShowMachine(machine);
            }
            catch
            {
                ShowToneMachine(selectedMachine.Model);
            }

            // Set after either display path, so location edits reach this machine even through the
            // generic fallback, while the calibration handlers skip it because its model is not
            // Touch03.
            mSelectedMachine = selectedMachine;
        }

        private void EnableInputs()
        {
            FlowAutoCalibration.Enable();
            ValueCorrection.Enable();
            FirmwareUpdateButton.IsEnabled = true;
        }

        private void DisableInputs()
        {
            FlowAutoCalibration.Disable();
            ValueCorrection.Disable();
            FirmwareUpdateButton.IsEnabled = false;
        }

        private void ClearView()
        {
            ParameterView.ClearValues();
            // 1.0 for flow and 0.0 for temperature are the same values the generic fallback shows.
            ValueCorrection.SetFlowCalibration(1.0);
            ValueCorrection.SetTemperatureCalibration(0.0);
            LocationInformation.Update("", "", "");
        }

        private void ShowMachine(Touch03MachineModel machine)
        {
            ParameterView.UpdateValues(machine.SerialNumber, machine.MacAddress, machine.FirmwareVersion, machine.BootloaderVersion, machine.TotalBeverageVolumeInMl, machine.BeverageCount, machine.EFastCalibrationValue, machine.IpAddress, machine.DecalcifyCount, machine.VolumeSinceDecalcify, machine.VolumeBetweenDecalcify);
            ValueCorrection.SetFlowCalibration(machine.FlowCalibrationValue);
            ValueCorrection.SetTemperatureCalibration(machine.TemperatureCalibrationValue);
            LocationInformation.Update(machine.Name, machine.Location, machine.Address);
        }

        private void ShowToneMachine(ToneMachineModel machine)
        {
            // Placeholder text and zeros fill the Touch03-only fields in the order UpdateValues
            // takes them.
            ParameterView.UpdateValues(machine.SerialNumber, machine.MacAddress, "N/A", "N/A", 0.0, 0, 0.0, machine.IpAddress, 0, 0.0, 0.0);
            ValueCorrection.SetFlowCalibration(1.0);
            ValueCorrection.SetTemperatureCalibration(0.0);
            LocationInformation.Update(machine.Name, machine.Location, machine.Address);
        }

        /// <summary>
        /// Called from FlowAutoCalibration.Calibrate through Calibrated, before Calibrate sets its
        /// own button state and backup to false.
        /// </summary>
        private void AddAutoCalibrationValue(double value)
        {
            ValueCorrection.AddAutoCalibrationValue(value);

            if (!ValueCorrection.FlowCalibrationValueInput.IsInputValid)
                FlowAutoCalibration.IsCalibrationEnabled = true;
        }

        /// <summary>
        /// async void handler, so callers do not wait for the sends. The flag is set before any
        /// comparison, so it is set even when nothing differs. The name is sent on its own;
        /// location and address travel together in one LocationParameter when either has changed.
        /// </summary>
        private async void LocationInformationChanged()
        {
            if(mSelectedMachine != null)
            {
                mIsUpdating = true;

                if (LocationInformation.Name != mSelectedMachine.Name)
                    await mMachineManager.SendAsync(mSelectedMachine.SerialNumber, new NameParameter(LocationInformation.Name));

                if (LocationInformation.Location != mSelectedMachine.Location || LocationInformation.Address != mSelectedMachine.Address)
                    await mMachineManager.SendAsync(mSelectedMachine.SerialNumber, new LocationParameter(LocationInformation.Location, LocationInformation.Address));
            }
        }

        private async void FlowCalibrationChanged(double value)
        {
            if(mSelectedMachine != null)
            {
                mIsUpdating = true;

                // Only Touch03 models get a flow calibration send, and only when the value differs
                // from the model's; the parameter is built with FlowCalibrationIdentifier1.
                if (mSelectedMachine.Model is Touch03MachineModel machine && value != machine.FlowCalibrationValue)
                    await mMachineManager.SendAsync(mSelectedMachine.SerialNumber, new FlowCalibrationParameter(ParameterIdentifiers.FlowCalibrationIdentifier1, value));
            }
        }

        private async void TemperatureCalibrationChanged(double value)
        {
            if(mSelectedMachine != null)
            {
                mIsUpdating = true;

                // Same pattern for temperature, using the Touch03 temperature calibration
                // parameter.
                if (mSelectedMachine.Model is Touch03MachineModel machine && value != machine.TemperatureCalibrationValue)
                    await mMachineManager.SendAsync(mSelectedMachine.SerialNumber, new Touch03TemperatureCalibrationParameter(value));
            }
        }
    }
}
