// Stand-in for Microsoft.Maui.Controls.Application: Current is the running application, MainPage its page,
// Dispatcher runs what is dispatched to it.
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls
{
    public class Application : BindableObject
    {
        public static Application Current { get; set; }

        public Page MainPage { get; set; }

        public IDispatcher Dispatcher { get; } = new Dispatcher();

        public Application()
        {
            Current = this;
        }
    }
}
