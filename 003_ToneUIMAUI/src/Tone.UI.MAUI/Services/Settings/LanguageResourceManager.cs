/*
 * Serves translated resources to bindings through a string indexer and tells those bindings to
 * refresh when the culture changes. There is a single shared instance. SetCulture changes
 * LanguageResources.Culture and raises PropertyChanged with a null name, which signals that every
 * property, including the indexer, has changed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Tone.UI.MAUI.Resources.Languages;

namespace Tone.UI.MAUI.Services.Settings
{
    public class LanguageResourceManager : INotifyPropertyChanged
    {
        public static LanguageResourceManager Instance { get; } = new LanguageResourceManager();

        private LanguageResourceManager()
        {
            LanguageResources.Culture = CultureInfo.CurrentCulture;
        }

        public object this[string resourceKey]
        {
            get
            {

                // A missing key yields an empty byte array instead of null.
                return LanguageResources.ResourceManager.GetObject(resourceKey, LanguageResources.Culture) ?? Array.Empty<byte>();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetCulture(CultureInfo culture)
        {
            LanguageResources.Culture = culture;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
