/*
 * Provides property-change notification for view models, plus an abstract base for tabs that can
 * be opened, closed and collapsed and that track whether they are open.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Tone.UI.MAUI
{

    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The caller's member name is filled in automatically; nothing is raised when it is null
        /// or no handler is attached.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            if (name != null && this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public abstract class MenuViewModel : BaseViewModel
    {
        public abstract void Open();
        public abstract void Close();

        public abstract void Collapse();

        public event Action Closed = delegate { };

        private bool isOpen = false;
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            protected set
            {
                if (isOpen == value)
                {
                    return;
                }
                isOpen = value;
                OnPropertyChanged();
            }
        }
    }
}
