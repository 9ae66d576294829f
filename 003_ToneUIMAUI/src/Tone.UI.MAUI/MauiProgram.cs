/*
 * Builds the MAUI app around App, adds the Community Toolkit and registers the bundled fonts under
 * the alias names that styles refer to.
 */
using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;

namespace Tone.UI.MAUI
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    // Each alias is the name that XAML and styles use as a font family, so
                    // renaming one here breaks every style that uses it.
                    fonts.AddFont("Gotham-Black.ttf", "GothamBlack");
                    fonts.AddFont("Gotham-Bold.ttf", "GothamBold");
                    // Book and Medium load from .otf files and the rest from .ttf, so each name
                    // must match its bundled file exactly.
                    fonts.AddFont("Gotham-Book.otf", "GothamBook");
                    fonts.AddFont("Gotham-Light.ttf", "GothamLight");
                    fonts.AddFont("Gotham-Medium.otf", "GothamMedium");
                    fonts.AddFont("Gotham-Thin.ttf", "GothamThin");
                });

            return builder.Build();
        }
    }
}
