/*
 * Parses numbers typed with either a comma or a dot as the decimal separator into a double or a
 * float. It throws when neither the invariant culture nor the current culture accepts the text.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Tone.Recipe.Services
{
    internal class StringToDoubleConvertService
    {
        public static double GetDouble(string strValue)
        {
            // Commas become dots first, so "3,5" parses as 3.5. Text that also uses commas as
            // thousands separators, such as "1,000.5", becomes "1.000.5" and fails the invariant
            // parse. A null string throws at Replace.
            strValue = strValue.Replace(',', '.');
            double result;
            if (double.TryParse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            else if (double.TryParse(strValue, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            else
            {
                throw new Exception($"Could not convert {strValue} to double");
            }
        }
        public static float GetFloat(string strValue)
        {
            strValue = strValue.Replace(',', '.');
            float result;
            if (float.TryParse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            else if (float.TryParse(strValue, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            else
            {
                throw new Exception($"Could not convert {strValue} to double");
            }
        }
    }
}
