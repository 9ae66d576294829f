/*
 * Models a three-segment toggle where one of IsLeft, IsMiddle and IsRight is true at a time,
 * paired with three index numbers that change with the selection. SelectLeft, SelectMiddle and
 * SelectRight set that state silently for callers. The three commands set the same values and then
 * raise the matching event, but only when that segment was not already selected. The initial field
 * values match SelectLeft.
 */
using System;

namespace Tone.UI.MAUI
{
    public class ThreeWayToggleButtonViewModel : BaseViewModel
    {
        /// <summary>
        /// Each event starts with an empty handler, so the click methods raise them without null
        /// checks.
        /// </summary>
        public event Action LeftClicked = () => { };
        public event Action MiddleClicked = () => { };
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
                OnPropertyChanged();
            }
        }

        private bool isMiddle;
        public bool IsMiddle
        {
            get => isMiddle;
            set
            {
                if (isMiddle == value)
                {
                    return;
                }

                isMiddle = value;
                OnPropertyChanged();
            }
        }

        private bool isRight;
        public bool IsRight
        {
            get => isRight;
            set
            {
                if (isRight == value)
                {
                    return;
                }

                isRight = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The selected segment always gets 2: left gives 2, 1, 0; middle gives 0, 2, 0; right
        /// gives 0, 1, 2.
        /// </summary>
        private int leftIndex = 2;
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

        private int middleIndex = 1;
        public int MiddleIndex
        {
            get => middleIndex;
            set
            {
                if (middleIndex == value)
                {
                    return;
                }

                middleIndex = value;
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

        private string middleContent;
        public string MiddleContent
        {
            get => middleContent;
            set
            {
                if (string.Equals(middleContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                middleContent = value;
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

        /// <summary>
        /// Get-only and assigned once in the constructor, so callers see the same command objects
        /// for the object's lifetime.
        /// </summary>
        public Microsoft.Maui.Controls.Command LeftCommand { get; }

        public Microsoft.Maui.Controls.Command MiddleCommand { get; }

        public Microsoft.Maui.Controls.Command RightCommand { get; }

        /// <summary>
        /// Only the contents are taken; selection starts on the left from the field initializers.
        /// </summary>
        public ThreeWayToggleButtonViewModel(string leftContent, string middleContent, string rightContent)
        {
            LeftContent = leftContent;
            MiddleContent = middleContent;
            RightContent = rightContent;

            LeftCommand = new Microsoft.Maui.Controls.Command(LeftClick);
            MiddleCommand = new Microsoft.Maui.Controls.Command(MiddleClick);
            RightCommand = new Microsoft.Maui.Controls.Command(RightClick);
        }

        public void SelectLeft()
        {
            // The flags are set one at a time and each raises PropertyChanged, so a listener on
            // IsLeft can briefly see IsMiddle or IsRight still true before they are cleared.
            IsLeft = true;
            IsMiddle = false;
            IsRight = false;

            LeftIndex = 2;
            MiddleIndex = 1;
            RightIndex = 0;
        }

        /// <summary>
        /// Raises no event, unlike a click on the middle segment, so callers can sync the display
        /// without triggering their own handlers.
        /// </summary>
        public void SelectMiddle()
        {
            IsLeft = false;
            IsMiddle = true;
            IsRight = false;

            LeftIndex = 0;
            MiddleIndex = 2;
            RightIndex = 0;
        }

        public void SelectRight()
        {
            IsLeft = false;
            IsMiddle = false;
            IsRight = true;

            LeftIndex = 0;
            MiddleIndex = 1;
            RightIndex = 2;
        }

        private void LeftClick()
        {
            // Clicking the segment that is already selected does nothing, so LeftClicked fires
            // only on an actual change.
            if (!IsLeft)
            {
                IsLeft = true;
                IsMiddle = false;
                IsRight = false;

                LeftIndex = 2;
                MiddleIndex = 1;
                RightIndex = 0;

                // Raised after the flags and indexes are final, so handlers read the new
                // selection.
                LeftClicked();
            }
        }

        private void MiddleClick()
        {
            if (!IsMiddle)
            {
                IsLeft = false;
                IsMiddle = true;
                IsRight = false;

                LeftIndex = 0;
                MiddleIndex = 2;
                RightIndex = 0;

                // Follows the same order as the left click: state first, then the event.
                MiddleClicked();
            }
        }

        private void RightClick()
        {
            if (!IsRight)
            {
                IsLeft = false;
                IsMiddle = false;
                IsRight = true;

                LeftIndex = 0;
                MiddleIndex = 1;
                RightIndex = 2;

                // Example: from the middle state (0, 2, 0), a right click makes IsRight true and
                // sets the indexes to 0, 1, 2, then raises RightClicked.
                RightClicked();
            }
        }
    }
}
