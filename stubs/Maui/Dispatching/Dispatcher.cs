// Stand-in for Microsoft.Maui.Dispatching.IDispatcher: there is no UI thread here, so Dispatch runs the action at once.
namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool Dispatch(Action action);
    }

    public class Dispatcher : IDispatcher
    {
        public bool Dispatch(Action action)
        {
            action();
            return true;
        }
    }
}
