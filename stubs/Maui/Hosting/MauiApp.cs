// Stand-in for Microsoft.Maui.Hosting (MauiApp, MauiAppBuilder, ConfigureFonts) and
// Microsoft.Maui.Controls.Hosting (UseMauiApp): the builder remembers the application type and the fonts,
// and Build() creates the application, which is then Application.Current.
namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string alias);
    }

    public sealed class MauiApp
    {
        private MauiApp()
        {
        }

        public static MauiAppBuilder CreateBuilder()
        {
            return new MauiAppBuilder();
        }

        internal static MauiApp Create(Type applicationType)
        {
            // Build creates the application at once and keeps no reference to it. In MAUI, Build
            // only sets up services, and the platform host resolves the Application later.
            Activator.CreateInstance(applicationType);
            return new MauiApp();
        }
    }

    public sealed class MauiAppBuilder : IFontCollection
    {
        private readonly Dictionary<string, string> mFonts = new();

        internal Type ApplicationType { get; set; }

        public IFontCollection AddFont(string filename, string alias)
        {
            // The font is only recorded here and never read. MAUI registers it so that the alias
            // works as a FontFamily.
            mFonts[alias] = filename;
            return this;
        }

        public MauiApp Build()
        {
            if (ApplicationType == null)
                throw new InvalidOperationException("UseMauiApp<TApp>() was not called.");

            return MauiApp.Create(ApplicationType);
        }
    }

    public static class FontsMauiAppBuilderExtensions
    {
        public static MauiAppBuilder ConfigureFonts(this MauiAppBuilder builder, Action<IFontCollection> configureDelegate)
        {
            configureDelegate(builder);
            return builder;
        }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    using Microsoft.Maui.Hosting;

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : Application, new()
        {
            builder.ApplicationType = typeof(TApp);
            return builder;
        }
    }
}
