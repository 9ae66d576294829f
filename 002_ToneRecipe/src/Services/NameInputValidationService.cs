/*
 * Checks a user-entered name and throws System.Exception at the first rule it breaks; returning
 * normally means the name passed. A null or empty name gives "enter a name". Characters the
 * platform rejects in file names, or any of six extra punctuation marks, give "invalid name
 * entered".
 */
using System.IO;
using System.Linq;

namespace Tone.Recipe.Services
{
    internal class NameInputValidationService
    {
        public static void ValidateNameInput(string name)
        {
            if (name == null)
            {
                throw new System.Exception("enter a name");
            }

            if (name == string.Empty)
            {
                throw new System.Exception("enter a name");
            }

            // The forbidden set comes from the running platform, so which names pass can differ
            // between operating systems.
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                throw new System.Exception("invalid name entered");
            }

            // A name made only of spaces passes every check here.
            if (name.Any(ch => IsNotAllowedCharacter(ch)))
            {
                throw new System.Exception("invalid name entered");
            }
        }

        private static bool IsNotAllowedCharacter(char ch)
        {
            foreach (var character in notAllowedCharacters)
            {
                if (character == ch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scanned linearly by IsNotAllowedCharacter for each character of the name.
        /// </summary>
        private static readonly char[] notAllowedCharacters = new char[] { '#', '.', ',', '?', '!', '$' };
    }
}
