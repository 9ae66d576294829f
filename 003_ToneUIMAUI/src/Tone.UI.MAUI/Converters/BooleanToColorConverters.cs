/*
 * Maps a boolean binding to one of the app's colours from Resources.Styles.Colors. True gives the
 * first colour, and false or null gives the second. These classes differ only in the colour pair,
 * and some pairs repeat under another name for another kind of control.
 */
using Tone.UI.MAUI.Resources.Styles;

namespace Tone.UI.MAUI;

// Colours of a selected (true) or unselected (false) control.
public class CoolBlueToDarkGreyColorConverter : ValueMatchConverter
{
    public CoolBlueToDarkGreyColorConverter() : base(true, Colors.ToneCoolBlue, Colors.ToneDarkGrey) { }
}

public class CoolBlueToMediumGreyColorConverter : ValueMatchConverter
{
    public CoolBlueToMediumGreyColorConverter() : base(true, Colors.ToneCoolBlue, Colors.ToneMediumGrey) { }
}

public class BooleanToOnOffButtonColorConverter : ValueMatchConverter
{
    /// <summary>
    /// Uses the same pair as CoolBlueToDarkGreyColorConverter.
    /// </summary>
    public BooleanToOnOffButtonColorConverter() : base(true, Colors.ToneCoolBlue, Colors.ToneDarkGrey) { }
}

public class BooleanToSelectedVesselConverter : ValueMatchConverter
{
    /// <summary>
    /// Selected vessels get the blue background and the rest light grey. This pairs with the font
    /// converter below, which puts white text on that blue.
    /// </summary>
    public BooleanToSelectedVesselConverter() : base(true, Colors.ToneCoolBlue, Colors.ToneLightGrey) { }
}

public class BooleanToSelectedVesselFontConverter : ValueMatchConverter
{
    public BooleanToSelectedVesselFontConverter() : base(true, Colors.ToneWhite, Colors.ToneDarkGrey) { }
}

public class WhiteToCoolGreyColorConverter : ValueMatchConverter
{
    public WhiteToCoolGreyColorConverter() : base(true, Colors.ToneWhite, Colors.ToneCoolGrey) { }
}

public class WhiteToDarkGreyColorConverter : ValueMatchConverter
{
    public WhiteToDarkGreyColorConverter() : base(true, Colors.ToneWhite, Colors.ToneDarkGrey) { }
}

public class WhiteToMediumGreyColorConverter : ValueMatchConverter
{
    public WhiteToMediumGreyColorConverter() : base(true, Colors.ToneWhite, Colors.ToneMediumGrey) { }
}

public class CoffeeFreestyleToLightGreyColorConverter : ValueMatchConverter
{
    /// <summary>
    /// Marks a selected coffee freestyle item in that recipe kind's own colour.
    /// </summary>
    public CoffeeFreestyleToLightGreyColorConverter() : base(true, Colors.CoffeeFreestyle, Colors.ToneLightGrey) { }
}

public class TeaFreestyleToLightGreyColorConverter : ValueMatchConverter
{
    /// <summary>
    /// Marks a selected tea freestyle item in that recipe kind's own colour.
    /// </summary>
    public TeaFreestyleToLightGreyColorConverter() : base(true, Colors.TeaFreestyle, Colors.ToneLightGrey) { }
}

// Background of a value input: bound to IsInputValid.
public class ErrorToColorConverter : ValueMatchConverter
{
    /// <summary>
    /// A valid input (true) keeps the normal grey. False or null switches to the error colour, so
    /// an unbound value already shows as an error.
    /// </summary>
    public ErrorToColorConverter() : base(true, Colors.ToneMediumGrey, Colors.ToneError) { }
}
