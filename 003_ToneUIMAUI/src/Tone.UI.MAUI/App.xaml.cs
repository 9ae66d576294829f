/*
 * Starts the app in a fixed order: it forces dot decimal separators, builds the XAML components
 * and sets up IoC, then shows the main view and runs one-time launch and upgrade steps stored in
 * SettingsManager.
 */
using Tone.Recipe;
using Tone.Recipe.Database.Settings;
using Tone.Recipe.Legacy;

namespace Tone.UI.MAUI
{
    public partial class App : Application
    {
        #region CTOR

        public App()
        {
            Services.NumberSeperatorService.SetToDot();
            InitializeComponent();
            IoC.Setup();

            MainPage = new ApplicationView();
            BindingContext = new ApplicationViewModel();

            if(SettingsManager.Instance.IsInitialLaunch)
                SettingsManager.Instance.IsInitialLaunch = false;
            
            if(SettingsManager.Instance.AppVersionNumber < 300)
            {
                // The version is saved before the import runs, so later launches skip this branch
                // whatever the import did.
                SettingsManager.Instance.AppVersionNumber = 300;
                new LegacyRecipeImporter().ImportLegacyRecipes();
            }                

        }

        #endregion

    }
}
