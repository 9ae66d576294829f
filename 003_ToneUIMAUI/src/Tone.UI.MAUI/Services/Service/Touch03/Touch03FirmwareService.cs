/*
 * Validates a Touch03 firmware image before it is used and throws an Exception at the first failed
 * check. The checks run in order: size, then first-page content, then a scan for the Touch04
 * validation code. That code must be absent, so an image containing it is rejected.
 */
using System;
using System.Text;

namespace Tone.UI.MAUI.Services.Service.Touch03
{
    public class Touch03FirmwareService : FirmwareService
    {
        // 512 Bytes
        readonly int firmwarePageSize = 512;
        readonly string touch04FirmwareValidationCode = "TONE.Touch04.LRP";


        public override void ValidateFirmware(byte[] firmwareData)
        {
            ValidateSize(firmwareData);
            // ValidateSize has to run first, because the first-page loop reads 512 bytes and would
            // run past a shorter array.
            ValidateFirstPage(firmwareData);
            ValidateFirmwareCode(firmwareData);
        }

        private void ValidateSize(byte[] firmwareData)
        {
            // The firmware size should be between 512 (first page) and 500*512 = 256.000 bytes
            if (firmwareData.Length < firmwarePageSize || firmwareData.Length > 500 * firmwarePageSize)
            {
                throw new Exception("Firmware file size is invalid");
            }
        }

        private void ValidateFirstPage(byte[] firmwareData)
        {
            // First 512 bytes have to be filled with something else than 255
            var isValid = false;
            // A first page made only of 255 bytes counts as empty; a single other byte anywhere in
            // it is enough to pass.
            for (var i = 0; i < firmwarePageSize; i++)
            {
                if (firmwareData[i] != 255)
                {
                    isValid = true;
                    break;
                }
            }
            if (!isValid)
            {
                throw new Exception("Firmware file is invalid");
            }
        }

        private void ValidateFirmwareCode(byte[] firmwareData)
        {
            // The whole image is decoded as ASCII, so the code is found only where its bytes
            // appear next to each other; a match at any offset rejects the file.
            var firmwareString = Encoding.ASCII.GetString(firmwareData, 0, firmwareData.Length);
            if (firmwareString.Contains(touch04FirmwareValidationCode))
            {
                throw new Exception("Firmware validation code is invalid");
            }
        }
    }
}
