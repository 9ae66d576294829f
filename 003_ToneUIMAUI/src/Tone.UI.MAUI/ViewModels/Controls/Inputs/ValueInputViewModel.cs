/*
 * Backs a text-entry field, holding its title, raw text value, unit, description, length limit and
 * validity flag. Each of these raises a property-change notification only when its value actually
 * changes. Edits to Value also raise InputChanged so that owners can validate and recompute, and
 * IsInputInvalid mirrors the validity flag for bindings that need the inverse.
 */
using System;

namespace Tone.UI.MAUI.Touch04
{
    public class ValueInputViewModel : BaseViewModel
    {
        public event Action InputChanged = () => { };

        public string Title
        {
            get => mTitle;
            set
            {
                if (string.Equals(mTitle, value, StringComparison.Ordinal)) return;
                mTitle = value;
                OnPropertyChanged();
            }
        }
        private string mTitle;

        public string Value
        {
            get => mValue;
            set
            {
                // The ordinal comparison means only a real text change notifies; setting the same
                // text again raises neither PropertyChanged nor InputChanged.
                if (string.Equals(mValue, value, StringComparison.Ordinal)) return;
                mValue = value;
                OnPropertyChanged();
                // Fires after the property notification, so handlers read the new Value.
                InputChanged();
            }
        }
        private string mValue;

        public string Unit
        {
            get => mUnit;
            set
            {
                if (string.Equals(mUnit, value, StringComparison.Ordinal)) return;
                mUnit = value;
                OnPropertyChanged();
            }
        }
        private string mUnit;

        public string Description
        {
            get => mDescription;
            set
            {
                if (string.Equals(mDescription, value, StringComparison.Ordinal)) return;
                mDescription = value;
                OnPropertyChanged();
            }
        }
        private string mDescription;

        public int MaxLength
        {
            get => mMaxLength;
            set
            {
                if (mMaxLength == value) return;
                mMaxLength = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Default length limit of four characters.
        /// </summary>
        private int mMaxLength = 4;

        /// <summary>
        /// Starts true so that a new field is not flagged before any validation; each change also
        /// notifies IsInputInvalid.
        /// </summary>
        public bool IsInputValid
        {
            get => mIsInputValid;
            set
            {
                if (mIsInputValid == value) return;
                mIsInputValid = value;
                OnPropertyChanged(nameof(IsInputInvalid));
                OnPropertyChanged();
            }
        }
        private bool mIsInputValid = true;

        public bool IsInputInvalid => !IsInputValid;


        public ValueInputViewModel(string title, string description)
        {
            Title = title;
            Description = description;
        }
    }
}
