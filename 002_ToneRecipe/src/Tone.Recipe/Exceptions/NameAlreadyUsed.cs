/*
 * Thrown by SetManager.CreateSet when the set directory already exists.
 */
namespace Tone.Recipe.Exceptions
{
    public class NameAlreadyUsedException : Exception
    {
        public NameAlreadyUsedException() : base() { }
    }
}
