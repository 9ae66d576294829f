/*
 * Encodes a recipe type into its name as "name#type" and decodes it again. GetType first tries the
 * text after '#'. If that text is missing or is not an enum member, GetType matches the whole
 * lowercased string against the basic category names. Anything that still does not match counts as
 * advanced tea or advanced coffee.
 */
using Tone.Recipe.Models;

namespace Tone.Recipe.Services.Touch03
{
    public class RecipeNameAndTypeService
    {
        public static string AttachTypeToName(string name, RecipeTypes type)
        {
            return $"{name}#{type}";
        }

        public static string GetName(string nameWithType)
        {
            // Returns the text before the first '#'; a name without '#' comes back whole.
            return nameWithType.Split("#")[0];
        }

        public static RecipeTypes GetType(string nameAndType)
        {
            try
            {
                return TryGetType(nameAndType);
            }
            catch
            {
                return GetTypeFromName(nameAndType);
            }
        }

        private static RecipeTypes TryGetType(string nameWithType)
        {
            string[] splitted = nameWithType.Split("#");
            // A missing '#' throws IndexOutOfRangeException and an unknown type name throws
            // ArgumentException; GetType catches both. The match is case-sensitive.
            return (RecipeTypes)Enum.Parse(typeof(RecipeTypes), splitted[1]);
        }

        private static RecipeTypes GetTypeFromName(string name)
        {
            // The fallback receives the full text, including any "#..." part, so "tea mild#foo"
            // misses every case and falls to GetAdvanced.
            name = name.ToLower();
            switch (name)
            {
                case "coffee mild":
                    return RecipeTypes.coffeeMildBasic;
                case "coffee medium":
                    return RecipeTypes.coffeeMediumBasic;
                case "coffee bold":
                    return RecipeTypes.coffeeBoldBasic;
                case "coffee xtrabold":
                    return RecipeTypes.coffeeXtraBoldBasic;
                case "tea mild":
                    return RecipeTypes.teaMildBasic;
                case "tea medium":
                    return RecipeTypes.teaMediumBasic;
                case "tea bold":
                    return RecipeTypes.teaBoldBasic;
                default:
                    return GetAdvanced(name);
            }
        }

        private static RecipeTypes GetAdvanced(string name)
        {
            // Any text containing "tea", such as "green tea", is advanced tea. Everything else,
            // including empty text, is advanced coffee.
            if (name.Contains("tea")) 
            {
                return RecipeTypes.teaAdvanced;
            }
            else
            {
                return RecipeTypes.coffeeAdvanced;
            }
        }
    }
}
