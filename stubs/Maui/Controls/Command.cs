// Stand-in for Microsoft.Maui.Controls.Command: a command that runs its action when executed (a tap on the bound button).
using System.Windows.Input;

namespace Microsoft.Maui.Controls
{
    public class Command : ICommand
    {
        private readonly Action mExecute;

        public Command(Action execute)
        {
            mExecute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        // Always executable, so this never fires.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            mExecute();
        }
    }
}
