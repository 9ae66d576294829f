/*
 * Keeps the category names for a picker, appends a create entry while there are fewer names than a
 * maximum, and switches between choosing and creating based on the selected item. UpdateCategories
 * rebuilds the list and selects its first item. The SelectedCategory setter then calls
 * SelectedCategoryChanged, which sets IsCreateMode, Title and Height together.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Tone.UI.MAUI
{
    public class CategorySelectorViewModel : BaseViewModel
    {
        /// <summary>
        /// Selecting this entry, or any item with the same text, turns on create mode, because the
        /// check compares string values.
        /// </summary>
        readonly string createOptionEntry = "create new category";

        private string mSelectedCategory;
        private int mMaxCategories;

        private string title;
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<string> categories;
        public ObservableCollection<string> Categories
        {
            get => categories;
            set
            {
                if (object.Equals(Categories, value))
                {
                    return;
                }

                categories = value;
                OnPropertyChanged();
            }
        }

        public string SelectedCategory
        {
            get => mSelectedCategory;
            set
            {
                if (string.Equals(mSelectedCategory, value, StringComparison.Ordinal))
                {
                    return;
                }

                // The hook runs after the field update because SelectedCategoryChanged reads
                // SelectedCategory back.
                mSelectedCategory = value;
                OnPropertyChanged();
                SelectedCategoryChanged();
            }
        }

        private bool isCreateMode;
        public bool IsCreateMode
        {
            get => isCreateMode;
            set
            {
                if (isCreateMode == value)
                {
                    return;
                }

                isCreateMode = value;
                OnPropertyChanged();
            }
        }

        private string newCategory = string.Empty;
        public string NewCategory
        {
            get => newCategory;
            set
            {
                if (string.Equals(newCategory, value, StringComparison.Ordinal))
                {
                    return;
                }

                newCategory = value;
                OnPropertyChanged();
            }
        }

        private int height;
        public int Height
        {
            get => height;
            set
            {
                if (height == value)
                {
                    return;
                }

                height = value;
                OnPropertyChanged();
            }
        }

        public CategorySelectorViewModel(string[] categories, int maxCategories)
        {
            // Stored before UpdateCategories runs, because that method compares against it.
            mMaxCategories = maxCategories;
            UpdateCategories(categories);
        }

        public void UpdateCategories(string[] categories)
        {
            // A new collection is assigned rather than cleared, so the setter raises a change for
            // Categories itself.
            Categories = new ObservableCollection<string>();
            foreach (string category in categories)
            {
                Categories.Add(category);
            }
            // Example: names A and B with a maximum of 3 give A, B and the create entry; with a
            // maximum of 2 the list stays A, B.
            if (Categories.Count < mMaxCategories)
            {
                Categories.Add(createOptionEntry);
            }

            // First throws if the list is empty, which happens with no names and a maximum of 0 or
            // less. If the first item equals the current selection, the setter returns early and
            // IsCreateMode, Title and Height keep their earlier values.
            SelectedCategory = Categories.First();
            NewCategory = string.Empty;
        }

        private void SelectedCategoryChanged()
        {
            if (SelectedCategory == createOptionEntry)
            {
                IsCreateMode = true;
                Title = "Create Category";
                Height = 300;
            }
            else
            {
                IsCreateMode = false;
                Title = "Choose Category";
                Height = 180;
            }
        }
    }
}
