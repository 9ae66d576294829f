/*
 * Defines the app's colours as static fields for code that needs them outside XAML, such as the
 * converters and the pulse models. Each is parsed once from a six-digit hex string, which makes it
 * fully opaque. Inside this namespace the class name shadows Microsoft.Maui.Graphics.Colors, which
 * is why code elsewhere reaches it by its full name.
 */
using Microsoft.Maui.Graphics;

namespace Tone.UI.MAUI.Resources.Styles
{
    // The app's colours for code; the category colours are those of their recipe kind.
    public static class Colors
    {
        public static readonly Color ToneCoolBlue = Color.FromArgb("#3C8DBC");
        public static readonly Color ToneDarkGrey = Color.FromArgb("#3A3A3A");
        public static readonly Color ToneMediumGrey = Color.FromArgb("#7A7A7A");
        public static readonly Color ToneLightGrey = Color.FromArgb("#C8C8C8");
        public static readonly Color ToneGreen = Color.FromArgb("#5DA446");
        public static readonly Color ToneCoolGrey = Color.FromArgb("#A7A8AA");
        public static readonly Color ToneWhite = Color.FromArgb("#FFFFFF");
        public static readonly Color ToneError = Color.FromArgb("#D9534F");

        public static readonly Color CoffeeMildBasic = Color.FromArgb("#C8A27A");
        public static readonly Color CoffeeMediumBasic = Color.FromArgb("#A0703F");
        public static readonly Color CoffeeBoldBasic = Color.FromArgb("#6F4526");
        public static readonly Color CoffeeXtraBoldBasic = Color.FromArgb("#3F2414");
        public static readonly Color TeaMildBasic = Color.FromArgb("#C9D98A");
        public static readonly Color TeaMediumBasic = Color.FromArgb("#9DB85A");
        public static readonly Color TeaBoldBasic = Color.FromArgb("#6E8C2F");

        public static readonly Color CoffeeAdvanced = Color.FromArgb("#8B5A2B");
        public static readonly Color TeaAdvanced = Color.FromArgb("#7FA04A");
        public static readonly Color CoffeeFreestyle = Color.FromArgb("#B5651D");
        public static readonly Color TeaFreestyle = Color.FromArgb("#A7C957");
        public static readonly Color Water = Color.FromArgb("#6EC1E4");

        /// <summary>
        /// These aliases reuse the same Color instances, so changing a recipe kind's colour changes
        /// its create button as well. Static fields are initialized in the order they are written,
        /// so an alias has to stay below its source, or it would hold null.
        /// </summary>
        public static readonly Color AdvancedCategoryCreate = CoffeeAdvanced;
        public static readonly Color FreestyleCategoryCreate = CoffeeFreestyle;
        public static readonly Color WaterCategoryCreate = Water;
    }
}
