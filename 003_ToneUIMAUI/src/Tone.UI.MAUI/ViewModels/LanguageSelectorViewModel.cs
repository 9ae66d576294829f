/*
 * Fills a picker with the languages that the ILanguageManager reports and forwards later
 * selections back to it. The first distinct value assigned to SelectedLanguage only seeds the
 * picker and does not trigger an update.
 */
using System;
using System.Collections.ObjectModel;
using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI;

public class LanguageSelectorViewModel : BaseViewModel
{
    /// <summary>
    /// This flag starts as true and is cleared by the first real change, so only the changes after
    /// that reach the manager.
    /// </summary>
    private bool mIsInitalSet = true;
    private ILanguageManager mLanguageManager;
    private string mSelectedLanguage;
    private ObservableCollection<string> mLanguages;

    /// <summary>
    /// Collection holding all the available languages.
    /// </summary>
    public ObservableCollection<string> Languages
    {
        get { return mLanguages; }
        set
        {
            if (object.Equals(Languages, value))
                return;
            mLanguages = value;
            OnPropertyChanged(nameof(Languages));
        }
    }

    /// <summary>
    /// The currently selected language.
    /// </summary>
    public string SelectedLanguage
    {
        get { return mSelectedLanguage; }
        set
        {
            // An ordinal comparison means that re-assigning the same string returns early. That
            // assignment neither consumes the initial-set flag nor triggers an update.
            if (string.Equals(mSelectedLanguage, value, StringComparison.Ordinal))
                return;
            mSelectedLanguage = value;
            OnPropertyChanged(nameof(SelectedLanguage));

            // Check if its the inital set
            if (mIsInitalSet)
            {
                mIsInitalSet = false;
            }
            else
            {
                SelectedCategoryChanged();
            }
        }
    }

    public LanguageSelectorViewModel(ILanguageManager  languageManager)
    {
        mLanguageManager = languageManager;
        Languages = new ObservableCollection<string>(languageManager.GetAvailableLanguages());
    }

    /// <summary>
    /// Called when selection was changed.
    /// To prevent it is not called initally.
    /// </summary>
    private void SelectedCategoryChanged()
    {
        // A null selection, such as a cleared picker, is not forwarded to the manager.
        if (SelectedLanguage != null)
        {
            mLanguageManager.UpdateSelectedLanguage(SelectedLanguage);
        }
    }
}
