/*
 * Maps a boolean binding to an inverse, a font family or an opacity. Only true gives the first
 * value; false, null and anything else give the second.
 */
namespace Tone.UI.MAUI;

public class BooleanInvertConverter : ValueMatchConverter
{
    /// <summary>
    /// True gives false, and any other value gives true, so null shows as true.
    /// </summary>
    public BooleanInvertConverter() : base(true, false, true) { }
}

public class BooleanToFontFamilyConverter : ValueMatchConverter
{
    /// <summary>
    /// Bold type for true, book weight otherwise.
    /// </summary>
    public BooleanToFontFamilyConverter() : base(true, "GothamBold", "GothamBook") { }
}

// Opacity of a control that is enabled, shown or not.
public class BooleanToOpacityConverter : ValueMatchConverter
{
    public BooleanToOpacityConverter() : base(true, 1.0, 0.3) { }
}

public class BooleanToLightOpacityConverter : ValueMatchConverter
{
    public BooleanToLightOpacityConverter() : base(true, 1.0, 0.6) { }
}

public class HalfOpacityConverter : ValueMatchConverter
{
    public HalfOpacityConverter() : base(true, 1.0, 0.5) { }
}

public class BooleanToFullOpacityConverter : ValueMatchConverter
{
    /// <summary>
    /// False makes the control fully transparent while it still takes part in layout.
    /// </summary>
    public BooleanToFullOpacityConverter() : base(true, 1.0, 0.0) { }
}
