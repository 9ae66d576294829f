// Stand-in for Microsoft.Maui.Dispatching.IDispatcher: there is no UI thread here, so Dispatch runs the action at once,
// one action at a time, as the one UI thread would.
namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool Dispatch(Action action);
    }

    public class Dispatcher : IDispatcher
    {
        private readonly object mUiThread = new object();

        public bool Dispatch(Action action)
        {
            lock (mUiThread)
            {
                action();
            }
            return true;
        }
    }
}
