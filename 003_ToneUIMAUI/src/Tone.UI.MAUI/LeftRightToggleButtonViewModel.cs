/*
 * Represents a two-sided toggle whose state lives in IsLeft, with IsRight always its negation.
 * Each side has its own text and command. A command only acts when it would switch sides, then
 * raises that side's event, so clicking the side already active does nothing.
 */
using System;
using Microsoft.Maui.Controls;

namespace Tone.UI.MAUI
{
    public class LeftRightToggleButtonViewModel : BaseViewModel
    {
        public event Action LeftClicked = delegate { };

        public event Action RightClicked = delegate { };

        private bool isLeft = true;
        public bool IsLeft
        {
            get
            {
                return isLeft;
            }
            set
            {
                if (isLeft == value)
                {
                    return;
                }
                isLeft = value;
                // IsRight has no field of its own, so its change must be announced here alongside
                // IsLeft.
                OnPropertyChanged("IsRight");
                OnPropertyChanged();
            }
        }
        public bool IsRight
        {
            get
            {
                return !IsLeft;
            }
        }
        private string leftText;
        public string LeftText
        {
            get
            {
                return leftText;
            }
            set
            {
                if (string.Equals(leftText, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                leftText = value;
                OnPropertyChanged();
            }
        }
        private string rightText;
        public string RightText
        {
            get
            {
                return rightText;
            }
            set
            {
                if (string.Equals(rightText, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                rightText = value;
                OnPropertyChanged();
            }
        }

        public Command LeftCommand { get; }

        public Command RightCommand { get; }

        public LeftRightToggleButtonViewModel(string leftText, string rightText)
        {
            LeftText = leftText;
            RightText = rightText;
            LeftCommand = new Command(LeftClick);
            RightCommand = new Command(RightClick);
        }

        /// <summary>
        /// Example: with the toggle on the right, LeftCommand sets IsLeft to true, raising both
        /// property changes, and then raises LeftClicked; a second left click raises nothing.
        /// Setting IsLeft directly raises neither side's event.
        /// </summary>
        private void LeftClick()
        {
            if (!IsLeft)
            {
                IsLeft = true;
                LeftClicked();
            }
        }

        private void RightClick()
        {
            if (IsLeft)
            {
                IsLeft = false;
                RightClicked();
            }
        }
    }
}
