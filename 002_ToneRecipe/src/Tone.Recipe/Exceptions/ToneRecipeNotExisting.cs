/*
 * Exception without message or data; only a parameterless constructor exists.
 */
namespace Tone.Recipe.Exceptions
{
    public class ToneRecipeNotExistingException : Exception
    {
        public ToneRecipeNotExistingException() : base() { }
    }
}
