// Stand-in for Microsoft.Maui.Controls.Application: Current is the running application, MainPage its page.
namespace Microsoft.Maui.Controls
{
    public class Application : BindableObject
    {
        public static Application Current { get; set; }

        public Page MainPage { get; set; }

        public Application()
        {
            Current = this;
        }
    }
}
