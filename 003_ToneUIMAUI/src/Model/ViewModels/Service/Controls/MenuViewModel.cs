/*
 * Abstract base for menus: it holds an IsOpen flag that notifies only when the value actually
 * changes, and subclasses decide how Open, Close and Collapse set it.
 */
namespace Tone.UI.MAUI.ViewModels.Service.Controls
{
    public abstract class MenuViewModel : BaseViewModel
    {
        #region Properties

        private bool mIsOpen;
        public bool IsOpen
        {
            get => mIsOpen;
            set
            {
                if (mIsOpen == value)
                {
                    return;
                }
                mIsOpen = value;
                OnPropertyChanged("IsOpen");
            }
        }

        #endregion Properties

        public abstract void Open();

        public abstract void Close();

        public abstract void Collapse();
    }
}
