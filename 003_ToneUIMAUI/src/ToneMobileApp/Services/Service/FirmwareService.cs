/*
 * Base class for firmware services. Subclasses supply ValidateFirmware, while this class reads a
 * serial number from a firmware file name and splits firmware data into 512-byte pages.
 * HasSerialNumber first looks for exactly one hyphen followed by a digit. Only then does it
 * require a standalone 5 or 6 digit number, which GetSerialNumber returns.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Tone.UI.MAUI.Services.Service
{
    public abstract class FirmwareService
    {
        // 512 Bytes
        readonly int firmwarePageSize = 512;
        public abstract void ValidateFirmware(byte[] firmwareData);

        /// <summary>
        /// Returns false without further checks when the name has no hyphen-digit pair or several.
        /// It throws when the name has one such pair but no 5 or 6 digit number.
        /// </summary>
        public bool HasSerialNumber(string firmwareFileName)
        {
            var hasSerialNumber = false;
            if (HasPotentialSerialNumber(firmwareFileName)) {
                ValidateSerialNumber(firmwareFileName);
                hasSerialNumber = true;
            }

            return hasSerialNumber;
        }

        public string GetSerialNumber(string firmwareFileName)
        {
            // Word boundaries stop longer digit runs from matching: "fw-12345.bin" gives "12345",
            // while "1234567" gives nothing. Zero matches, or two or more, throw.
            var regPattern = @"\b\d{5,6}\b";
            var regex = new Regex(regPattern);
            var macthes = regex.Matches(firmwareFileName);
            if (macthes.Count == 1) {
                return macthes[0].ToString();
            }

            throw new Exception("No serial number detected in firmware file");
        }

        public List<byte[]> GetFirmwarePages(byte[] firmwareData)
        {
            var pages = new List<byte[]>();
            int firmwareSize = firmwareData.Length;
            // E.g. 1300 bytes give ceil(1300/512) = 3 pages of 512, 512 and 276 bytes; an empty
            // array gives an empty list.
            int pageCount = (int)Math.Ceiling((double)firmwareSize / (double)firmwarePageSize);

            for (var i = 0; i < pageCount; i++)
            {
                var pageSize = Math.Min(firmwarePageSize, firmwareSize - i * firmwarePageSize);
                var pageContent = new byte[pageSize];

                for (var j = 0; j < pageSize; j++)
                {
                    pageContent[j] = firmwareData[j + i * firmwarePageSize];
                }

                pages.Add(pageContent);
            }

            return pages;
        }

        private bool HasPotentialSerialNumber(string firmwareFileName)
        {
            // Matches a hyphen followed by one digit, so "fw-2-12345" has two matches and returns
            // false.
            var regPattern = @"\-\d{1}";
            var regex = new Regex(regPattern);
            var macthes = regex.Matches(firmwareFileName);
            if (macthes.Count == 1) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only checks that at least one such number exists, whereas GetSerialNumber needs exactly
        /// one.
        /// </summary>
        private void ValidateSerialNumber(string firmwareFileName)
        {
            var regPattern = @"\b\d{5,6}\b";
            var regex = new Regex(regPattern);
            var macthes = regex.Matches(firmwareFileName);
            if (macthes.Count == 0){
                throw new Exception("Invalid serial number. Serial number must have 5 or 6 digits.");
            }
        }
    }
}
