/*
 * Defines the language settings: list the available languages, read or update the selected one,
 * and register observers whose LanguageChanged callback carries no value.
 */
namespace Tone.UI.MAUI.Services.Settings
{
    public interface ILanguageManager
    {
        string[] GetAvailableLanguages();

        string GetSelectedLanguage();

        void UpdateSelectedLanguage(string selectedLanguage);

        void RegisterObserver(ILanguageSettingObserver observer);
    }

    public interface ILanguageSettingObserver
    {
        void LanguageChanged();
    }
}
