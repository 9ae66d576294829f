/*
 * Vessel shapes, with none as 0, the default. The advanced Touch03 creator uses none and the
 * Touch04 creator uses flat.
 */
namespace Tone.Recipe.Models;

public enum VesselTypes
{
    none = 0,
    flat = 1,
    v = 2
}
