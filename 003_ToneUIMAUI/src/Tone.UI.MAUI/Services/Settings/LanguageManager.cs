/*
 * Keeps the app's selected display language and maps its display name to a culture code. Changing
 * the language sets that culture on LanguageResourceManager, which refreshes translated bindings.
 * It then calls LanguageChanged on each registered observer in registration order.
 */
using System.Globalization;
using System.Linq;
using Tone.UI.MAUI.Resources.Languages;

namespace Tone.UI.MAUI.Services.Settings
{
    public class LanguageManager : ILanguageManager
    {
        private readonly Dictionary<string, string> languages;
        private string mSelectedLanguage;

        private List<ILanguageSettingObserver> mObservers = new();

        public LanguageManager()
        {
            languages = new Dictionary<string, string>{
                { "English", "en"},
                { "Deutsch", "de" },
                { "中国人", "zh" }
            };

            // Runs before any observer can register, so the start-up language only sets the
            // culture.
            UpdateSelectedLanguage("English");
        }

        public string[] GetAvailableLanguages()
        {
            return languages.Keys.ToArray();
        }

        public string GetSelectedLanguage()
        {
            return mSelectedLanguage;
        }

        public void UpdateSelectedLanguage(string selectedLanguage)
        {
            mSelectedLanguage = selectedLanguage;
            // The name must be a key of languages; any other name makes the dictionary indexer
            // throw KeyNotFoundException.
            LanguageResourceManager.Instance.SetCulture(new CultureInfo(languages[mSelectedLanguage]));
            InformObservers();
        }

        public void RegisterObserver(ILanguageSettingObserver observer)
        {
            // The same observer can be added twice and is then informed twice; this class only
            // adds observers.
            mObservers.Add(observer);
        }

        private void InformObservers()
        {
            foreach (var observer in mObservers)
            {
                observer.LanguageChanged();
            }
        }
    }
}
