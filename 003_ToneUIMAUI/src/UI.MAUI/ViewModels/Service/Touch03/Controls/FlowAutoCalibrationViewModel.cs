/*
 * Collects a target water volume and the volume actually measured, turns their ratio into a flow
 * calibration value and hands it out through the Calibrated delegate. Both inputs start at "100"
 * in the current volume unit and follow unit changes from UnitManager. Each edit revalidates its
 * field and turns the calibration button back on. Calibrate checks both fields, computes and
 * range-checks the value, then turns the button off until the next edit. Disable and Enable save
 * and restore the button state while the inputs are locked.
 */
using System;
using Tone.UI.MAUI.ViewModels.Controls.Inputs;
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services;
using Tone.Machine.New.Parameters;

namespace Tone.UI.MAUI.ViewModels.Service.Touch03.Controls
{
    public class FlowAutoCalibrationViewModel : BaseViewModel
    {
        private RecipeValueInputViewModel mTargetWater;
        public RecipeValueInputViewModel TargetWater
        {
            get { return mTargetWater; }
            set
            {
                if (Equals(TargetWater, value))
                    return;

                mTargetWater = value;
                OnPropertyChanged(nameof(TargetWater));
            }
        }

        private RecipeValueInputViewModel mResultWater;
        public RecipeValueInputViewModel ResultWater
        {
            get { return mResultWater; }
            set
            {
                if (Equals(ResultWater, value))
                    return;

                mResultWater = value;
                OnPropertyChanged(nameof(ResultWater));
            }
        }

        private bool mIsCalibrationEnabled = true;
        public bool IsCalibrationEnabled
        {
            get { return mIsCalibrationEnabled; }
            set
            {
                if (mIsCalibrationEnabled == value)
                    return;

                mIsCalibrationEnabled = value;
                OnPropertyChanged(nameof(IsCalibrationEnabled));
            }
        }

        /// <summary>
        /// Holds the button state saved by Disable so Enable can restore it; Calibrate and the two
        /// validators set it together with IsCalibrationEnabled, so a later Enable does not undo
        /// what they decided.
        /// </summary>
        private bool mIsCalibrationEnableBackup = true;

        /// <summary>
        /// Set by a failed Calibrate and cleared only by a successful one; editing the inputs
        /// leaves both this flag and ErrorMessage as they are.
        /// </summary>
        private bool mIsError;
        public bool IsError
        {
            get { return mIsError; }
            set
            {
                if (mIsError == value)
                    return;

                mIsError = value;
                OnPropertyChanged(nameof(IsError));
            }
        }

        private string mErrorMessage;
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                if (string.Equals(mErrorMessage, value, StringComparison.Ordinal))
                    return;

                mErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        private Command mCalibrationCommand;
        public Command CalibrationCommand
        {
            get { return mCalibrationCommand; }
            set
            {
                if (Equals(CalibrationCommand, value))
                    return;

                mCalibrationCommand = value;
                OnPropertyChanged(nameof(CalibrationCommand));
            }
        }

        /// <summary>
        /// Starts as an empty lambda so Invoke in Calibrate needs no null check; subscribers attach
        /// with +=.
        /// </summary>
        public Action<double> Calibrated = (double value) => { };

        //--- constructors ---

        public FlowAutoCalibrationViewModel()
        {
            TargetWater = new RecipeValueInputViewModel();
            TargetWater.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            TargetWater.MaxLength = 4;
            TargetWater.Value = "100";
            TargetWater.InputChanged += ValidateTargetWaterInput;

            ResultWater = new RecipeValueInputViewModel();
            ResultWater.Unit = UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            ResultWater.MaxLength = 4;
            ResultWater.Value = "100";
            ResultWater.InputChanged += ValidateResultWaterInput;

            CalibrationCommand = new Command(Calibrate);

            // The lambda ignores its argument and rereads the unit from UnitManager.Instance,
            // relabelling both fields without touching their numeric text.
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
            // Restores the saved state rather than forcing true, so a button turned off by a
            // finished calibration stays off after Enable.
            IsCalibrationEnabled = mIsCalibrationEnableBackup;
        }

        public void Disable()
        {
            TargetWater.IsEnabled = false;
            ResultWater.IsEnabled = false;
            // Saves the current button state before forcing it off, so Enable can bring it back.
            mIsCalibrationEnableBackup = IsCalibrationEnabled;
            IsCalibrationEnabled = false;
        }

        /// <summary>
        /// Any exception from validation, parsing, the range checks or a Calibrated subscriber
        /// lands in the catch, which shows its message and leaves the button state unchanged so the
        /// user can correct the input and press again.
        /// </summary>
        private void Calibrate()
        {
            try
            {
                ValidateInput();
                Calibrated.Invoke(GetCalibrationValue());
                // After a success the button stays off, also across Disable and Enable, until
                // either input changes.
                IsCalibrationEnabled = false;
                mIsCalibrationEnableBackup = false;
                IsError = false;
            }
            catch (Exception e)
            {
                IsError = true;
                ErrorMessage = e.Message;
            }
        }

        private void ValidateInput()
        {
            // Relies on the IsInputValid flags set by the two validators below instead of
            // reparsing the text here.
            if (!TargetWater.IsInputValid || !ResultWater.IsInputValid)
                throw new Exception("invalid input");
        }

        private double GetCalibrationValue()
        {
            // Computes target / result - 1. Example: target 100 and measured 80 gives 1.25 - 1 =
            // 0.25; measured 125 gives 0.8 - 1 = -0.2; equal volumes give 0. double.Parse uses the
            // current culture and throws on text it cannot read, which Calibrate catches.
            var flow = (-1 * (1 - double.Parse(TargetWater.Value) / double.Parse(ResultWater.Value)));
            // The limits of FlowCalibrationParameter are shifted down by one to match the
            // minus-one form of flow; the messages round the value to three decimals.
            if (flow > FlowCalibrationParameter.MaxValue - 1)
                throw new Exception($"calibration value of {Math.Round(flow, 3)} is too high");
            if (flow < FlowCalibrationParameter.MinValue - 1)
                throw new Exception($"calibration value of {Math.Round(flow, 3)} is too small");

            return flow;
        }

        private void ValidateTargetWaterInput()
        {
            // Any edit turns calibration back on, even when the new text fails validation;
            // ValidateInput then rejects the press.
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
