/*
 * Android launcher activity for the MAUI app, locked to landscape, opening with the splash theme
 * and handling the listed configuration changes itself.
 */
using Android.App;
using Android.Content.PM;

namespace Tone.UI.MAUI
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize, ScreenOrientation = ScreenOrientation.Landscape)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
