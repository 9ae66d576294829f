/*
 * Holds a set name and a timestamp string under the fixed set identifier. One constructor stamps
 * the current time and the other takes a stored timestamp.
 */
using System;

namespace Tone.Machine.New.Parameters
{
    public class SetParameter
    {
        public ParameterIdentifiers Identifier => ParameterIdentifiers.SetIdentifier;
        public string Name { get; set; }

        public string Timestamp { get; set; }

        #region Constructor

        public SetParameter(string name)
        {
            Name = name;
            DateTime saveTimestamp = DateTime.Now;
            // The 12-character pattern is two-digit year, month, day, 24-hour hour, minute and
            // second, in local time.
            Timestamp = saveTimestamp.ToString("yyMMddHHmmss");
        }


        public SetParameter(string name, string timestamp)
        {
            Name = name;
            Timestamp = timestamp;
        }


        #endregion
    }
}
