/*
 * Defines the states the waste button state converters match, and a set of waste button event
 * names.
 */
namespace Tone.UI.MAUI
{
    public enum WasteButtonStates
    {
        idle,
        active,
        ready
    }

    public enum WasteButtonEvents
    {
        done,
        unselected,
        selected,
        clicked
    }
}
