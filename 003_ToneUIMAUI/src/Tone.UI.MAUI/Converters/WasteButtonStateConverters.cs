namespace Tone.UI.MAUI;

// Whether a waste, export or import button is in the given state: shows the icon of that state.
public class IdleWasteButtonStateConverter : ValueMatchConverter
{
    public IdleWasteButtonStateConverter() : base(WasteButtonStates.idle, true, false) { }
}

public class ActiveWasteButtonStateConverter : ValueMatchConverter
{
    public ActiveWasteButtonStateConverter() : base(WasteButtonStates.active, true, false) { }
}

public class ReadyWasteButtonStateConverter : ValueMatchConverter
{
    public ReadyWasteButtonStateConverter() : base(WasteButtonStates.ready, true, false) { }
}
