// Stand-in for Microsoft.Maui.ApplicationModel.Browser (MAUI Essentials): the address that would be opened is
// written to standard output.
namespace Microsoft.Maui.ApplicationModel
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public interface IBrowser
    {
        Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode);
    }

    public static class Browser
    {
        public static IBrowser Default { get; } = new ConsoleBrowser();

        private class ConsoleBrowser : IBrowser
        {
            public Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
            {
                Console.WriteLine($"Open in browser: {uri.AbsoluteUri}");
                // Always true; MAUI returns whether a browser opened.
                return Task.FromResult(true);
            }
        }
    }
}
