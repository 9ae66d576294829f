/*
 * Lets the user derive a flow calibration offset from a measured dispense. The user enters the
 * target water volume and the volume actually obtained, picks one of two flowmeters with a toggle,
 * and runs CalibrationCommand. Calibrate checks both inputs, computes target/result minus 1, tests
 * it against the flow calibration limits shifted by 1, and passes the flowmeter index and offset
 * to whatever is subscribed to Calibrated. A successful run turns calibration off until either
 * input is edited again, and failures show their exception message through IsError and
 * ErrorMessage.
 */
using System;
using Microsoft.Maui.Controls;
using Tone.Machine.New.Parameters;
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;

namespace Tone.UI.MAUI.ViewModels.Service.Touch04.Controls
{
    public class FlowAutoCalibrationViewModel : BaseViewModel
    {
        private RecipeValueInputViewModel? _TargetWater;

        public RecipeValueInputViewModel? TargetWater
        {
            get { return _TargetWater; }
            set
            {
                if (object.Equals(_TargetWater, value))
                    return;
                _TargetWater = value;
                OnPropertyChanged(nameof(TargetWater));
            }
        }



        private RecipeValueInputViewModel? _ResultWater;

        public RecipeValueInputViewModel? ResultWater
        {
            get { return _ResultWater; }
            set
            {
                if (object.Equals(_ResultWater, value))
                    return;
                _ResultWater = value;
                OnPropertyChanged(nameof(ResultWater));
            }
        }



        /// <summary>
        /// Value of IsCalibrationEnabled that Enable restores. Disable overwrites it, so two
        /// Disable calls with no Enable between them leave it false. A successful calibration and
        /// any input edit set it directly.
        /// </summary>
        private bool mIsCalibrationEnableBackup = true;

        private bool _IsCalibrationEnabled = true;

        public bool IsCalibrationEnabled
        {
            get { return _IsCalibrationEnabled; }
            set
            {
                if (_IsCalibrationEnabled == value)
                    return;
                _IsCalibrationEnabled = value;
                OnPropertyChanged(nameof(IsCalibrationEnabled));
            }
        }



        private TwoWayToggleButtonViewModel? _FlowmeterSelectionButton;

        public TwoWayToggleButtonViewModel? FlowmeterSelectionButton
        {
            get { return _FlowmeterSelectionButton; }
            set
            {
                if (object.Equals(_FlowmeterSelectionButton, value))
                    return;
                _FlowmeterSelectionButton = value;
                OnPropertyChanged(nameof(FlowmeterSelectionButton));
            }
        }



        private bool _IsError = false;

        public bool IsError
        {
            get { return _IsError; }
            set
            {
                if (_IsError == value)
                    return;
                _IsError = value;
                OnPropertyChanged(nameof(IsError));
            }
        }



        private string? _ErrorMessage;

        public string? ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                if (string.Equals(_ErrorMessage, value, StringComparison.Ordinal))
                    return;
                _ErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }



        private Command? _CalibrationCommand;

        public Command? CalibrationCommand
        {
            get { return _CalibrationCommand; }
            set
            {
                if (object.Equals(_CalibrationCommand, value))
                    return;
                _CalibrationCommand = value;
                OnPropertyChanged(nameof(CalibrationCommand));
            }
        }



        /// <summary>
        /// Public delegate field with a no-op default, so Calibrate can invoke it with no
        /// subscriber attached. It receives the flowmeter index (0 or 1) and the computed offset,
        /// and subscribers are combined with +=.
        /// </summary>
        public Action<int, double> Calibrated = (int index, double value) => { };



        public FlowAutoCalibrationViewModel()
        {
            // Both volumes start at 500 with at most 4 characters, so untouched inputs give a
            // ratio of 1 and an offset of 0.
            TargetWater = new RecipeValueInputViewModel();
            TargetWater.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            TargetWater.MaxLength = 4;
            TargetWater.Value = "500";
            TargetWater.InputChanged += ValidateTargetWaterInput;

            ResultWater = new RecipeValueInputViewModel();
            ResultWater.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            ResultWater.MaxLength = 4;
            ResultWater.Value = "500";
            ResultWater.InputChanged += ValidateResultWaterInput;

            FlowmeterSelectionButton = new TwoWayToggleButtonViewModel();

            CalibrationCommand = new Command(Calibrate);

            // Only the unit labels follow a change of the global volume unit; the entered numbers
            // stay as typed.
            UnitManager.Instance.VolumeUnitChanged += (VolumeUnits volumeUnit) => 
            { 
                TargetWater.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
                ResultWater.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            };
        }



        public void Enable()
        {
            TargetWater.IsEnabled = true;
            ResultWater.IsEnabled = true;
            IsCalibrationEnabled = mIsCalibrationEnableBackup;
        }

        public void Disable()
        {
            TargetWater.IsEnabled = false;
            ResultWater.IsEnabled = false;

            mIsCalibrationEnableBackup = IsCalibrationEnabled;
            IsCalibrationEnabled = false;
        }

        private void Calibrate()
        {
            try
            {
                ValidateInput();
                // Both arguments are evaluated before the call, so a range failure in
                // GetCalibrationValue throws before any subscriber runs. The flag changes below
                // are reached only when validation, calculation and every subscriber succeed. Any
                // exception lands in the catch and leaves IsCalibrationEnabled unchanged.
                Calibrated(GetIndex(), GetCalibrationValue());
                IsCalibrationEnabled = false;
                mIsCalibrationEnableBackup = false;
                // Only IsError is reset on success; ErrorMessage keeps the text of the last
                // failure.
                IsError = false;
            }
            catch (Exception exception)
            {
                IsError = true;
                ErrorMessage = exception.Message;
            }
        }

        private void ValidateInput()
        {
            if (TargetWater.IsInputValid == false || ResultWater.IsInputValid == false)
                throw new Exception("invalid input");
        }

        private int GetIndex()
        {
            // The left toggle position selects flowmeter 0, and any other state selects flowmeter
            // 1.
            if (FlowmeterSelectionButton.IsLeft == true)
                return 0;
            else
                return 1;
        }

        private double GetCalibrationValue()
        {
            // Equals target/result - 1 in the volume unit both inputs share. For example, target
            // 500 and result 400 give -1 * (1 - 1.25) = 0.25, and result 625 gives -1 * (1 - 0.8)
            // = -0.2.
            double calibrationValue = -1 * (1 - (double.Parse(TargetWater.Value) / double.Parse(ResultWater.Value)));

            // The bounds are the parameter's MaxValue and MinValue minus 1, which is the range the
            // offset can take when added to a factor of 1. The exception text, rounded to three
            // decimals, becomes ErrorMessage in Calibrate.
            if (calibrationValue > (FlowCalibrationParameter.MaxValue - 1))
                throw new Exception($"calibration value of {Math.Round(calibrationValue, 3)} is too high");
            else if (calibrationValue < (FlowCalibrationParameter.MinValue - 1))
                throw new Exception($"calibration value of {Math.Round(calibrationValue, 3)} is too small");
            else
                return calibrationValue;
        }



        private void ValidateTargetWaterInput()
        {
            // Each edit re-checks that the text is a positive number and re-enables calibration
            // even when the new text is invalid. ValidateInput in Calibrate then rejects the
            // invalid flag.
            TargetWater.IsInputValid = NumericInputValidator.IsPositivNumeric(TargetWater.Value);
            IsCalibrationEnabled = true;
            mIsCalibrationEnableBackup = true;
        }

        private void ValidateResultWaterInput()
        {
            ResultWater.IsInputValid = NumericInputValidator.IsPositivNumeric(ResultWater.Value);
            IsCalibrationEnabled = true;
            mIsCalibrationEnableBackup = true;
        }
    }
}
