/*
 * Holds the text fields for naming a recipe: an entered name, a description supplied at
 * construction and a default name. Each field raises a change only when its value differs
 * ordinally.
 */
using System;

namespace Tone.UI.MAUI
{
    public class RecipeNameInputViewModel : BaseViewModel
    {
        /// <summary>
        /// Name and DefaultName start empty rather than null; nothing here copies DefaultName into
        /// Name.
        /// </summary>
        private string name = "";
        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }

                name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stays null until the constructor sets it, and remains null if null is passed.
        /// </summary>
        private string description;
        public string Description
        {
            get => description;
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal))
                {
                    return;
                }

                description = value;
                OnPropertyChanged();
            }
        }

        private string defaultName = "";
        public string DefaultName
        {
            get => defaultName;
            set
            {
                if (string.Equals(defaultName, value, StringComparison.Ordinal))
                {
                    return;
                }

                defaultName = value;
                OnPropertyChanged();
            }
        }

        public RecipeNameInputViewModel(string description)
        {
            Description = description;
        }
    }
}
