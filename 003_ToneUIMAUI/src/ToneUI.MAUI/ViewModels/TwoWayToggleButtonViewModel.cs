/*
 * Models a two-segment toggle whose right state is the negation of IsLeft, with a pair of index
 * numbers that follow the selection. SelectLeft and SelectRight set absolute values silently. The
 * commands switch only when the other side is selected, adjust the indexes by one step and then
 * raise LeftClicked or RightClicked.
 */
using System;

namespace Tone.UI.MAUI
{
    public class TwoWayToggleButtonViewModel : BaseViewModel
    {
        public event Action LeftClicked = () => { };
        public event Action RightClicked = () => { };

        private bool isLeft = true;
        public bool IsLeft
        {
            get => isLeft;
            set
            {
                if (isLeft == value)
                {
                    return;
                }

                isLeft = value;
                // IsRight has no field, so its change is raised here whenever IsLeft changes.
                OnPropertyChanged("IsRight");
                OnPropertyChanged();
            }
        }

        public bool IsRight => !IsLeft;

        /// <summary>
        /// Starts at 1, with RightIndex at 0, matching the left-selected initial state and
        /// SelectLeft.
        /// </summary>
        private int leftIndex = 1;
        public int LeftIndex
        {
            get => leftIndex;
            set
            {
                if (leftIndex == value)
                {
                    return;
                }

                leftIndex = value;
                OnPropertyChanged();
            }
        }

        private int rightIndex = 0;
        public int RightIndex
        {
            get => rightIndex;
            set
            {
                if (rightIndex == value)
                {
                    return;
                }

                rightIndex = value;
                OnPropertyChanged();
            }
        }

        private string leftContent;
        public string LeftContent
        {
            get => leftContent;
            set
            {
                if (string.Equals(leftContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                leftContent = value;
                OnPropertyChanged();
            }
        }

        private string rightContent;
        public string RightContent
        {
            get => rightContent;
            set
            {
                if (string.Equals(rightContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                rightContent = value;
                OnPropertyChanged();
            }
        }

        public Microsoft.Maui.Controls.Command LeftCommand { get; }

        public Microsoft.Maui.Controls.Command RightCommand { get; }


        public TwoWayToggleButtonViewModel(string leftContent, string rightContent)
        {
            LeftContent = leftContent;
            RightContent = rightContent;

            LeftCommand = new Microsoft.Maui.Controls.Command(LeftClick);
            RightCommand = new Microsoft.Maui.Controls.Command(RightClick);
        }

        /// <summary>
        /// Leaves both contents null and creates only the commands.
        /// </summary>
        public TwoWayToggleButtonViewModel()
        {
            LeftCommand = new Microsoft.Maui.Controls.Command(LeftClick);
            RightCommand = new Microsoft.Maui.Controls.Command(RightClick);
        }

        public void SelectLeft()
        {
            IsLeft = true;
            LeftIndex = 1;
            RightIndex = 0;
        }

        public void SelectRight()
        {
            IsLeft = false;
            LeftIndex = 0;
            RightIndex = 1;
        }

        private void LeftClick()
        {
            if (!IsLeft)
            {
                IsLeft = true;
                // The indexes move relative to their current values: from the right state (0, 1),
                // a left click gives (1, 0). They stay within 0 and 1 only while they change
                // together with IsLeft; setting IsLeft to false alone and then clicking left
                // pushes them to 2 and -1.
                LeftIndex++;
                RightIndex--;
                LeftClicked();
            }
        }

        private void RightClick()
        {
            // The guard keeps repeated right clicks from stepping the indexes further or raising
            // RightClicked again.
            if (IsLeft)
            {
                IsLeft = false;
                LeftIndex--;
                RightIndex++;
                RightClicked();
            }
        }
    }
}
