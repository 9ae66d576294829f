/*
 * Checks whether text parses as a double under the current culture, either with any sign or as
 * zero or greater. Null, empty and unparsable text return false, and zero counts as positive here.
 */
namespace Tone.UI.MAUI.Services
{
    public class NumericInputValidator
    {
        public static bool IsPositivNumeric(string input)
        {
            var result = false;
            if (double.TryParse(input, out double number) && number >= 0)
            {
                result = true;
            }

            return result;
        }

        public static bool IsNumeric(string input)
        {
            var result = false;
            if (double.TryParse(input, out double number))
            {
                result = true;
            }

            return result;
        }
    }
}
