/*
 * Sets the current thread's decimal separator to '.', keeping the rest of its culture. It edits a
 * new CultureInfo made from the current culture's name, whose NumberFormat is writable, and swaps
 * it in only when the separator differs.
 */
using System.Globalization;
using System.Threading;

namespace Tone.UI.MAUI.Services
{
    class NumberSeperatorService
    {
        public static void SetToDot()
        {
            CultureInfo ci = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
            if (ci.NumberFormat.NumberDecimalSeparator != ".")
            {
                ci.NumberFormat.NumberDecimalSeparator = ".";
                Thread.CurrentThread.CurrentCulture = ci;
            }
        }
    }
}
