/*
 * Drives a firmware update dialog. The user picks a file, and Update reads it, has FirmwareService
 * validate it and split it into pages, applies a serial number taken from the file name if there
 * is one, and sends the pages to the machine through the machine manager. Open(string) fixes the
 * target machine and clears the earlier status and error state; the parameterless Open is not
 * supported. The work runs on a thread-pool task while both buttons are disabled. Results reach
 * the view only through StatusMessage, IsStatusShown, IsError and ErrorMessage. mMachineIdentifier
 * is shared state that Update can overwrite with the file's serial number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.UI.MAUI.Resources.Styles;
using Tone.UI.MAUI.Services.Service;
using Command = Microsoft.Maui.Controls.Command;

namespace Tone.UI.MAUI.ViewModels.Service.Controls
{
    public class FirmwareUpdateMenuViewModel : MenuViewModel
    {
        #region Properties

        /// <summary>
        /// Opaque white at 75 percent alpha, since MAUI Color takes red, green, blue and alpha as
        /// floats from 0 to 1. Like every setter in this class, the property below skips both the
        /// assignment and the change notification when the new value equals the current one.
        /// </summary>
        private Color semiTransparentBackground = new Color(1f, 1f, 1f, 0.75f);
        public Color SemiTransparentBackground
        {
            get => semiTransparentBackground;
            set
            {
                if (Equals(semiTransparentBackground, value))
                {
                    return;
                }
                semiTransparentBackground = value;
                OnPropertyChanged("SemiTransparentBackground");
            }
        }

        private string location;
        public string Location
        {
            get => location;
            set
            {
                if (string.Equals(location, value, StringComparison.Ordinal))
                {
                    return;
                }
                location = value;
                OnPropertyChanged("Location");
            }
        }

        private Command browseCommand;
        public Command BrowseCommand
        {
            get => browseCommand;
            set
            {
                if (Equals(browseCommand, value))
                {
                    return;
                }
                browseCommand = value;
                OnPropertyChanged("BrowseCommand");
            }
        }

        private ClickButtonViewModel updateButton;
        public ClickButtonViewModel UpdateButton
        {
            get => updateButton;
            set
            {
                if (Equals(updateButton, value))
                {
                    return;
                }
                updateButton = value;
                OnPropertyChanged("UpdateButton");
            }
        }

        private ClickButtonViewModel cancelButton;
        public ClickButtonViewModel CancelButton
        {
            get => cancelButton;
            set
            {
                if (Equals(cancelButton, value))
                {
                    return;
                }
                cancelButton = value;
                OnPropertyChanged("CancelButton");
            }
        }

        private bool isStatusShown = false;
        public bool IsStatusShown
        {
            get => isStatusShown;
            set
            {
                if (isStatusShown == value)
                {
                    return;
                }
                isStatusShown = value;
                OnPropertyChanged("IsStatusShown");
            }
        }

        private string statusMessage;
        public string StatusMessage
        {
            get => statusMessage;
            set
            {
                if (string.Equals(statusMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                statusMessage = value;
                OnPropertyChanged("StatusMessage");
            }
        }

        private bool isError = false;
        public bool IsError
        {
            get => isError;
            set
            {
                if (isError == value)
                {
                    return;
                }
                isError = value;
                OnPropertyChanged("IsError");
            }
        }

        private string errorMessage = "";
        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                if (string.Equals(errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Total number of attempts UpdateFirmware makes, counting the first one: 2 means one
        /// initial try plus one retry.
        /// </summary>
        private readonly int maxTries = 2;

        private ToneMachineManagerBase mMachineManager;
        private FirmwareService mFirmwareService;
        /// <summary>
        /// Identifier of the machine being updated, set by Open(string). Update can replace it with
        /// the serial number from the file name before the pages are sent.
        /// </summary>
        private string mMachineIdentifier;

        #endregion Properties

        #region Constructors

        public FirmwareUpdateMenuViewModel(ToneMachineManagerBase machineManager, FirmwareService firmwareService)
        {
            mMachineManager = machineManager;
            mFirmwareService = firmwareService;
            BrowseCommand = new Command(Browse);

            UpdateButton = new ClickButtonViewModel("update");
            UpdateButton.Clicked += Update;

            CancelButton = new ClickButtonViewModel("close");
            // Cancel only hides the menu, and StartUpdating disables it while an update runs.
            CancelButton.Clicked += () => { Close(); };
        }

        #endregion Constructors

        public override void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Must be called instead of Open() before Update, because Update reads mMachineIdentifier.
        /// A null identifier would throw inside the task and show up only as an error message.
        /// Location is not reset, so the previously picked path stays selected.
        /// </summary>
        public void Open(string machineIdentifier)
        {
            IsOpen = true;
            IsStatusShown = false;
            IsError = false;
            mMachineIdentifier = machineIdentifier;
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        private async void Browse()
        {
            try
            {
                // The file's stream is opened and closed before its path is stored, so a file that
                // cannot be opened leaves Location unchanged. A cancelled picker returns null. Any
                // exception is swallowed, so a failed pick shows nothing in the UI.
                FileResult result = await FilePicker.Default.PickAsync(PickOptions.Default);
                if (result != null)
                {
                    Stream stream = await result.OpenReadAsync();
                    stream.Close();
                    Location = result.FullPath;
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Declared async void so it can be attached directly to the button's Clicked event.
        /// Exceptions from the background work are caught below and turned into ErrorMessage.
        /// StopUpdating runs after either outcome and re-enables both buttons.
        /// </summary>
        public async void Update()
        {
            StartUpdating();
            try
            {
                // Everything inside this lambda, including the blocking retry sleeps, runs on a
                // thread-pool thread. The property setters after the await run on the context that
                // was captured when Update started.
                await Task.Run(() =>
                {
                    // read raw data
                    byte[] firmwareData = GetFirmwareData();
                    // validate
                    mFirmwareService.ValidateFirmware(firmwareData);
                    // split in pages
                    List<byte[]> firmwarePages = mFirmwareService.GetFirmwarePages(firmwareData);
                    // extract serial number, optional
                    if (mFirmwareService.HasSerialNumber(Path.GetFileName(Location)))
                    {
                        string serialNumber = mFirmwareService.GetSerialNumber(Path.GetFileName(Location));
                        // The identifier decides which serial length is required. A five-character
                        // identifier, or one containing NoFW, needs a five-character serial; it is
                        // sent with the blocking Send and then becomes the update target, so
                        // identifier 12345 with serial 54321 flashes machine 54321. Any other
                        // identifier needs a six-character serial; it is sent with SendAsync, and
                        // the update keeps the old identifier.
                        if (mMachineIdentifier.Length == 5 || mMachineIdentifier.Contains("NoFW"))
                        {
                            if (serialNumber.Length != 5)
                            {
                                throw new Exception("Serial number must be 5 digits");
                            }

                            // set serial number using frontend software
                            mMachineManager.Send(mMachineIdentifier, new SerialNumberParameter(serialNumber));
                            mMachineIdentifier = serialNumber;
                        }
                        else
                        {
                            if (serialNumber.Length != 6)
                            {
                                throw new Exception("Serial number must be 6 digits");
                            }
                            // file includes serial number. Use it later.
                            mMachineManager.SendAsync(mMachineIdentifier, new SerialNumberParameter(serialNumber));
                        }
                    }
                    else if (mMachineIdentifier.Contains("NoFW"))
                    {
                        throw new Exception("Select a firmware file with a valid serial number");
                    }
                    // update
                    UpdateFirmware(firmwarePages);
                });
                // Reached only when no exception escaped the task. IsStatusShown is still true
                // from StartUpdating, so this message stays visible.
                StatusMessage = "Success!";
            }
            catch (Exception exception)
            {
                // Hides the progress status and shows the exception text instead, for example the
                // serial-length message or the generic retry failure.
                IsStatusShown = false;
                IsError = true;
                ErrorMessage = exception.Message;
            }
            StopUpdating();
        }

        private void StartUpdating()
        {
            IsError = false;
            IsStatusShown = true;
            StatusMessage = "Updating firmware ...";
            UpdateButton.IsEnabled = false;
            CancelButton.IsEnabled = false;
        }

        private void StopUpdating()
        {
            UpdateButton.IsEnabled = true;
            CancelButton.IsEnabled = true;
        }

        /// <summary>
        /// Any read failure, including a null or empty Location when no file was picked, becomes
        /// one generic message, so the original exception detail never reaches the user.
        /// </summary>
        private byte[] GetFirmwareData()
        {
            try
            {
                return File.ReadAllBytes(Location);
            }
            catch
            {
                throw new Exception("Could not read firmware file");
            }
        }

        /// <summary>
        /// Trace with maxTries 2 and both attempts failing: try 0 fails and sleeps one second, try
        /// 1 fails and sleeps again, then the loop ends and the exception is thrown. A complete
        /// failure therefore blocks about two extra seconds. A successful first try skips both the
        /// sleep and the second attempt.
        /// </summary>
        private void UpdateFirmware(List<byte[]> firmwarePages)
        {
            bool success = false;
            for (int tries = 0; tries < maxTries && !success; tries++)
            {
                success = TryUpdateFirmware(firmwarePages);
                if (!success)
                {
                    Thread.Sleep(1000); // one second timeout between tries
                }
            }
            if (!success)
            {
                throw new Exception("Firmware update failed, please try again");
            }
        }

        /// <summary>
        /// Turns any exception from the machine manager into false so that UpdateFirmware can
        /// retry. The exception's own message is discarded.
        /// </summary>
        private bool TryUpdateFirmware(List<byte[]> firmwarePages)
        {
            try
            {
                mMachineManager.UpdateFirmware(mMachineIdentifier, firmwarePages);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Always throws; callers must use Open(string), which supplies the machine identifier that
        /// Update needs.
        /// </summary>
        public override void Open()
        {
            throw new NotSupportedException();
        }
    }
}
