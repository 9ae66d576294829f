/*
 * Holds a name under the fixed name identifier.
 */
namespace Tone.Machine.New.Parameters
{
    public class NameParameter
    {
        public ParameterIdentifiers Identifier => ParameterIdentifiers.NameIdentifier;
        public string Name { get; set; }

        #region Constructor

        public NameParameter(string name)
        {
            Name = name;
        }
        #endregion
    }
}
