/*
 * Extends the selection button with two icon file names derived from its label.
 */
namespace Tone.UI.MAUI
{
    public class MenuButtonViewModel : SelectionButtonViewModel
    {
        private string menuIcon;
        public string MenuIcon
        {
            get
            {
                return menuIcon;
            }
            set
            {
                if (string.Equals(menuIcon, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                menuIcon = value;
                OnPropertyChanged();
            }
        }
        private string menuIconSelected;
        public string MenuIconSelected
        {
            get
            {
                return menuIconSelected;
            }
            set
            {
                if (string.Equals(menuIconSelected, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                menuIconSelected = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Icons are named from the content passed in, so "Home" gives "Home_icon.png" and
        /// "Home_icon_selected.png". They are set only here, so they do not follow later label
        /// changes unless set again.
        /// </summary>
        public MenuButtonViewModel(string content, bool isSelected = false) : base(content,isSelected)
        {
            MenuIcon = content + "_icon.png";
            MenuIconSelected = content + "_icon_selected.png";
        }
    }
}
