// Stand-in for CommunityToolkit.Maui (not served here): UseMauiCommunityToolkit and the status-bar behaviour
// that ApplicationView names. There is no status bar on the console; the behaviour keeps the colour and style set.
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            // Registers nothing, unlike the toolkit's own handlers and services.
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        LightContent = 1
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    public class StatusBarBehavior
    {
        public Color StatusBarColor { get; set; }

        public CommunityToolkit.Maui.Core.StatusBarStyle StatusBarStyle { get; set; }
    }
}
