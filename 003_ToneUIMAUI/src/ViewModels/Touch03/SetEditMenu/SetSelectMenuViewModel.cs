namespace Tone.UI.MAUI
{
    using System;
    using System.Collections.ObjectModel;
    using Microsoft.Maui.Graphics;
    using Tone.Recipe.Database;
    using Tone.Recipe.Database.Bases;
    using Tone.Recipe.Database.Set;

    /// <summary>
    /// Viewmodel for the set select menu view.
    /// </summary>
    public class SetSelectMenuViewModel : MenuViewModel
    {
        private PathServiceBase mPathService;
        private CategoryManager mCategoryManager;
        private SetManager mSetManager;
        private ObservableCollection<string> categories;
        private ObservableCollection<SetListItemViewModel>[] sets;

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        public ObservableCollection<string> Categories
        {
            get => this.categories;
            set
            {
                if (Equals(this.Categories, value))
                {
                    return;
                }

                this.categories = value;
                this.OnPropertyChanged(nameof(this.Categories));
            }
        }

        /// <summary>
        /// Gets or sets the recipe sets.
        /// </summary>
        public ObservableCollection<SetListItemViewModel>[] Sets
        {
            get => this.sets;
            set
            {
                if (Equals(this.Sets, value))
                {
                    return;
                }

                this.sets = value;
                this.OnPropertyChanged(nameof(this.Sets));
            }
        }

        /// <summary>
        /// Occurs when the menu was opened.
        /// </summary>
        public event Action Opened = delegate {  };

        /// <summary>
        /// Occurs when the menu was closed.
        /// </summary>
        public event Action Closed = delegate {  };

        /// <summary>
        /// Occurs when a set was selected.
        /// </summary>
        public event Action<SetListItemViewModel> Selected = delegate {  };

        /// <summary>
        /// Initializes a new instance of the <see cref="SetSelectMenuViewModel"/> class.
        /// </summary>
        /// <param name="setManager">The set manager instance.</param>
        /// <param name="pathService">The path service instance for the paths to save/load sets.</param>
        public SetSelectMenuViewModel(SetManager setManager, PathServiceBase pathService)
        {
            this.mSetManager = setManager;
            this.mPathService = pathService;
            this.mCategoryManager = new CategoryManager(this.mPathService.SetLocation);
            // One collection is created for each possible category slot, and only once. Later
            // loads clear and refill them, so the view keeps the same instances.
            this.Sets = new ObservableCollection<SetListItemViewModel>[this.mCategoryManager.MaxCategories];
            for (int i = 0; i < this.mCategoryManager.MaxCategories; i++)
            {
                this.Sets[i] = new ObservableCollection<SetListItemViewModel>();
            }

            // Loading here fills the lists before the first Open. Open loads again to pick up any
            // changes.
            this.Load();
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public override void Open()
        {
            this.IsOpen = true;
            this.Load();
            this.Opened.Invoke();
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close()
        {
            this.IsOpen = false;
            this.Closed.Invoke();
        }

        /// <summary>
        /// Collapses this instance.
        /// </summary>
        public override void Collapse()
        {
            // Hides the menu without raising Closed, unlike Close.
            this.IsOpen = false;
        }

        private void Load()
        {
            this.LoadCategories();
            this.LoadSets();
        }

        private void LoadCategories()
        {
            this.Categories = new ObservableCollection<string>(this.mCategoryManager.LoadCategories());
        }

        private void LoadSets()
        {
            this.ClearSets();
            // Sets[i] holds the sets of Categories[i], so LoadCategories must not return more than
            // MaxCategories entries. Slots beyond the category count stay empty.
            for (int i = 0; i < this.Categories.Count; i++)
            {
                string[] sets = this.mSetManager.LoadSets(this.Categories[i]);
                foreach (var set in sets)
                {
                    var setViewModel = new SetListItemViewModel(set, this.Categories[i]);
                    // Each reload builds new items. This handler passes the clicked item on to
                    // Selected.
                    setViewModel.Clicked += (set) =>
                    {
                        this.Selected.Invoke(set);
                    };

                    this.Sets[i].Add(setViewModel);
                }
            }
        }

        private void ClearSets()
        {
            for (int i = 0; i < this.Sets.Length; i++)
            {
                this.Sets[i].Clear();
            }
        }
    }
}
