using Tone.Recipe.Database.Settings;
using Tone.Recipe.Units;
using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI;

/// <summary>
/// Contains all the pages controls logic.
/// This includes the unit selection, the language selector, document list and 
/// social media.
/// </summary>
internal class SettingsViewModel : MenuViewModel
{
    private ILanguageManager mLanguageManager;
    private TwoWayToggleButtonViewModel mVolumeUnitSelector;
    private TwoWayToggleButtonViewModel mTemperatueUnitSelector;
    private LanguageSelectorViewModel mLanguageSelector;
    private DocumentListViewModel mDocumentList;
    private SocialMediaViewModel mSocialMedia;
    
    /// <summary>
    /// Controls the "g" "oz" button with a switch on click.
    /// </summary>
    public TwoWayToggleButtonViewModel VolumeUnitSelector
    {
        get { return mVolumeUnitSelector; }
        set
        {
            if (object.Equals(mVolumeUnitSelector, value))
                return;
            mVolumeUnitSelector = value;
            OnPropertyChanged(nameof(VolumeUnitSelector));
        }
    }

    /// <summary>
    /// Controls the °C "F" button with a switch on click.
    /// </summary>
    public TwoWayToggleButtonViewModel TemperatueUnitSelector
    {
        get { return mTemperatueUnitSelector; }
        set
        {
            if(object.Equals(mTemperatueUnitSelector, value))
                return;
            mTemperatueUnitSelector = value;
            OnPropertyChanged(nameof(TemperatueUnitSelector));
        }  
    }

    /// <summary>
    /// The language selector controls.
    /// </summary>
    public LanguageSelectorViewModel LanguageSelector
    {
        get { return mLanguageSelector; }
        set
        {
            if(object.Equals(mLanguageSelector, value))
                return;
            mLanguageSelector = value;
            OnPropertyChanged(nameof(LanguageSelector));
        }
    }

    /// <summary>
    /// The document list controls.
    /// </summary>
    public DocumentListViewModel DocumentList
    {
        get { return mDocumentList; }
        set
        {
            if (object.Equals(mDocumentList, value))
                return;
            mDocumentList = value;
            OnPropertyChanged(nameof(DocumentList));
        }
    }

    /// <summary>
    /// The social media controls.
    /// </summary>
    public SocialMediaViewModel SocialMedia
    {
        get { return mSocialMedia; }
        set
        {
            if (object.Equals(mSocialMedia, value))
                return;
            mSocialMedia = value;
            OnPropertyChanged(nameof(SocialMedia));
        }
    }

    /// <summary>
    /// Handlers are attached before the Init calls. Those calls then bring UnitManager and the
    /// toggles in line with the stored settings.
    /// </summary>
    public SettingsViewModel(ILanguageManager languageManager)
    {
        mLanguageManager = languageManager;
        // Init volume unit selector.
        VolumeUnitSelector = new TwoWayToggleButtonViewModel("g", "oz");
        // Left maps to gram and right to unze, matching the order of the labels.
        VolumeUnitSelector.LeftClicked += () => UpdateVolumeUnitToMl();
        VolumeUnitSelector.RightClicked += () => UpdateVolumeUnitToOz();
        InitVolumeUnit();

        
        // Init temperature unit selector.
        TemperatueUnitSelector = new TwoWayToggleButtonViewModel("°C", "F");
        // Left maps to celcius and right to fahrenheit.
        TemperatueUnitSelector.LeftClicked += () => UpdateTemperatureUnitToCelcius();
        TemperatueUnitSelector.RightClicked += () => UpdateTemperatureUnitToFahrenheit();
        InitTemperatureUnit();

        // Init other classes
        LanguageSelector = new LanguageSelectorViewModel(mLanguageManager);
        DocumentList = new DocumentListViewModel();
        SocialMedia = new SocialMediaViewModel();
    }

    /// <summary>
    /// Runs on every open. The first run gives LanguageSelector its initial value, which the
    /// selector does not forward. Later runs forward the stored language only if it differs from
    /// the picker.
    /// </summary>
    public override void Open()
    {
        IsOpen = true;
        
        // Set the current language for the picker at app start.
        LanguageSelector.SelectedLanguage = mLanguageManager.GetSelectedLanguage();
    }

    /// <summary>
    /// Close and Collapse both only clear IsOpen.
    /// </summary>
    public override void Close()
    {
        IsOpen = false;
    }

    public override void Collapse()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Shows on the switch button which unit is set. 
    /// </summary>
    private void InitVolumeUnit()
    {
        if (SettingsManager.Instance.VolumeUnit == VolumeUnits.gram)
        {
            UnitManager.Instance.VolumeUnit = VolumeUnits.gram;
            VolumeUnitSelector.IsLeft = true;
        }
        else
        {
            UnitManager.Instance.VolumeUnit = VolumeUnits.unze;
            VolumeUnitSelector.IsLeft = false;
        }
    }

    /// <summary>
    /// Shows which temperature unit is set of the switch button.
    /// </summary>
    private void InitTemperatureUnit()
    {
        if (SettingsManager.Instance.TemperatureUnit == TemperatureUnits.celcius)
        {
            UnitManager.Instance.TemperatureUnit = TemperatureUnits.celcius;
            TemperatueUnitSelector.IsLeft = true;
        }
        else
        {
            UnitManager.Instance.TemperatureUnit = TemperatureUnits.fahrenheit; ;
            TemperatueUnitSelector.IsLeft = false;
        }
    }

    /// <summary>
    /// Updates the UnitManager and DB to Ml.
    /// </summary>
    private void UpdateVolumeUnitToMl()
    {
        // UnitManager and SettingsManager are always set together, so the stored value read by
        // InitVolumeUnit matches the unit in use.
        UnitManager.Instance.VolumeUnit = VolumeUnits.gram;
        SettingsManager.Instance.VolumeUnit = VolumeUnits.gram;
    }

    /// <summary>
    /// Updates the UnitManager and DB to Oz.
    /// </summary>
    private void UpdateVolumeUnitToOz()
    {
        UnitManager.Instance.VolumeUnit = VolumeUnits.unze;
        SettingsManager.Instance.VolumeUnit = VolumeUnits.unze;
    }

    /// <summary>
    /// Updates the UnitManager and DB to Celcius.
    /// </summary>
    private void UpdateTemperatureUnitToCelcius()
    {
        // Same pairing as in the volume handlers.
        UnitManager.Instance.TemperatureUnit = TemperatureUnits.celcius;
        SettingsManager.Instance.TemperatureUnit = TemperatureUnits.celcius;
    }

    /// <summary>
    /// Updates the UnitManager and DB to Fahrenheit.
    /// </summary>
    private void UpdateTemperatureUnitToFahrenheit()
    {
        UnitManager.Instance.TemperatureUnit = TemperatureUnits.fahrenheit;
        SettingsManager.Instance.TemperatureUnit = TemperatureUnits.fahrenheit;
    }
}
