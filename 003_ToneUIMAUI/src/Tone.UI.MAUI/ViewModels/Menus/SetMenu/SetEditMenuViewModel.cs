/*
 * Drives the set editor. It lists set categories from the set location, keeps each category's sets
 * in the Sets slot with the same index, and reports a clicked set through Selected while the waste
 * button is idle. In any other waste button state, clicks select items for deletion: a category
 * click selects all of its sets, and a set click recalculates the category and waste button
 * states. Confirming the waste button opens a prompt, and confirming that prompt removes the
 * selected sets and categories and reloads. Load reads categories before sets, because sets are
 * fetched by the category names it has just loaded.
 */
using System;
using System.Linq;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Set;
using Tone.Recipe.Database.Bases;
using System.Collections.ObjectModel;

namespace Tone.UI.MAUI
{
	public class SetEditMenuViewModel : MenuViewModel
	{
		PathServiceBase mPathService;
		CategoryManager mCategoryManager;
		SetManager mSetManager;

		public event Action Opened = () => {};
		public event Action<SetListItemViewModel> Selected = (set) => {};

		ObservableCollection<CategoryTitleBoxViewModel> _categories;
		public ObservableCollection<CategoryTitleBoxViewModel> Categories
		{
			get => _categories;
			set
			{
				if(Equals(Categories, value)) return;
				_categories = value;
				OnPropertyChanged(nameof(Categories));
			}
		}

		/// <summary>
		/// Sets[i] holds the sets of Categories[i]. The array has MaxCategories slots, is built
		/// once, and later loads only clear and refill it.
		/// </summary>
		ObservableCollection<SetListItemViewModel>[] _sets;
		public ObservableCollection<SetListItemViewModel>[] Sets
		{
			get => _sets;
			set
			{
				if (Equals(Sets, value)) return;
				_sets = value;
				OnPropertyChanged(nameof(Sets));
			}
		}

		CategoryCreateButtonViewModel _setCreateButton;
		public CategoryCreateButtonViewModel CategoryCreateButton
		{
			get => _setCreateButton;
			set
			{
				if(Equals(_setCreateButton, value)) return;
				_setCreateButton = value;
				OnPropertyChanged(nameof(CategoryCreateButton));
			}
		}

		CategoryCreateSectionViewModel _setCreateSection;
		public CategoryCreateSectionViewModel CategoryCreateSection
		{
			get => _setCreateSection;
			set
			{
				if(Equals(_setCreateSection, value)) return;
				_setCreateSection = value;
				OnPropertyChanged(nameof(CategoryCreateSection));
			}
		}

		DeleteConfirmationSectionViewModel _deleteConfirmationSection;
		public DeleteConfirmationSectionViewModel DeleteConfirmationSection
		{
			get => _deleteConfirmationSection;
			set
			{
				if(Equals(_deleteConfirmationSection, value)) return;
				_deleteConfirmationSection = value;
				OnPropertyChanged(nameof(DeleteConfirmationSection));
			}
		}

		WasteButtonViewModel _wasteButton;
		public WasteButtonViewModel WasteButton
		{
			get => _wasteButton;
			set
			{
				if(Equals(_wasteButton, value)) return;
				_wasteButton = value;
				OnPropertyChanged(nameof(WasteButton));
			}
		}
		

		public SetEditMenuViewModel(SetManager setManager, PathServiceBase pathService)
		{
			// variables
			mSetManager = setManager;
			mPathService = pathService;

			mCategoryManager = new CategoryManager(mPathService.SetLocation);

			Sets = new ObservableCollection<SetListItemViewModel>[mCategoryManager.MaxCategories];
			for (int i = 0; i < mCategoryManager.MaxCategories; i++) 
			{
				Sets[i] = new ObservableCollection<SetListItemViewModel>();
			}

			// category create button
			CategoryCreateButton = new CategoryCreateButtonViewModel(Resources.Styles.Colors.CoffeeMildBasic);
			CategoryCreateButton.Clicked += ManageCategoryCreateSection;

			// category create section
			CategoryCreateSection = new CategoryCreateSectionViewModel(mPathService.SetLocation);
			// Reloading after a category is created shows it and checks again whether the category
			// limit has been reached.
			CategoryCreateSection.Created += () => {
				Load();
			};
			CategoryCreateSection.Closed += () => {
				CategoryCreateButton.IsSelected = false;
			};

			// delete confirmation section
			DeleteConfirmationSection = new DeleteConfirmationSectionViewModel();

			DeleteConfirmationSection.Confirmed += DeletionConfirmed;
			DeleteConfirmationSection.Abort += DeletionAbort;
			DeleteConfirmationSection.Closed += () =>
			{
				DeleteConfirmationSection.Close();
			};

			// waste button
			WasteButton = new WasteButtonViewModel();
			WasteButton.Activated += ActivateDeletion;
			WasteButton.Deactivated += DeactivateDeletion;
			WasteButton.Confirmed += () =>
			{
				DeleteConfirmationSection.Open(GetAmountOfSelectedCategories());
			};

			// load
			Load();
		}

		public override void Open()
		{
			IsOpen = true;
			// Opening reloads from storage, closes the create and delete sections, and sets the
			// waste button back to idle, so a set click selects a set again.
			Load();

			CategoryCreateSection.Close();
			DeleteConfirmationSection.Close();
			WasteButton.State = WasteButtonStates.idle;

			Opened.Invoke();
		}

		public override void Close()
		{
			IsOpen = false;
		}

		public override void Collapse()
		{
			IsOpen = false;
		}

		void Load()
		{
			LoadCategories();
			LoadSets();
		}

		void LoadCategories()
		{
			// load categories
			Categories = new ObservableCollection<CategoryTitleBoxViewModel>();
			string[] categories = mCategoryManager.LoadCategories();
			foreach(var category in categories)
			{
				var c = new CategoryTitleBoxViewModel(category, Resources.Styles.Colors.CoffeeMildBasic);
				c.Clicked += CategoryClicked;
				Categories.Add(c);
			}

			UpdateCreateCategoryButton();
		}

		void LoadSets()
		{
			ClearSets();

			for(int i = 0; i < Categories.Count; i++) 
			{
				var sets = mSetManager.LoadSets(Categories[i].CategoryName);

				foreach(var set in sets)
				{
					// Each item keeps its category name, which deletion needs later to find the
					// set.
					var s = new SetListItemViewModel(set, Categories[i].CategoryName);
					s.Clicked += SetClicked;
					Sets[i].Add(s);
				}
			}
		}

		void ClearSets()
		{
			for (int i = 0; i < Sets.Length; i++)
			{
				Sets[i].Clear();
			}
		}

		void ManageCategoryCreateSection()
		{
			// The create section follows only the create button's selection; the waste button
			// state is not checked here.
			if (CategoryCreateButton.IsSelected)
			{
				CategoryCreateSection.Open();
			}
			else
			{
				CategoryCreateSection.Close();
			}
		}

		void CategoryClicked(CategoryTitleBoxViewModel category)
		{
			// Boxes from an earlier load are no longer in Categories, so their clicks are ignored.
			// Otherwise the category's selection is copied onto each of its sets.
			if (!Categories.Contains(category)) return;

			int index = Categories.IndexOf(category);

			foreach (SetListItemViewModel set in Sets[index])
			{
				set.IsSelected = category.IsSelected;
			}

			UpdateWasteButton();
		}

		void SetClicked(SetListItemViewModel set)
		{
			// The waste button state takes the place of a mode flag: idle means a click picks the
			// set, and any other state means the click is part of a deletion selection.
			if (WasteButton.State == WasteButtonStates.idle)
			{
				Selected.Invoke(set);
			}
			else
			{
				UpdateCategorySelection();
				UpdateWasteButton();
			}
		}

		/// <summary>
		/// A category stays selected only while every set in it is selected; for example, with two
		/// sets and one deselected, the category is deselected. This never selects a category, and
		/// a category with no sets keeps its current state.
		/// </summary>
		void UpdateCategorySelection()
		{
			for (int i = 0; i < Categories.Count; i++)
			{
				bool categoryShouldBeSelected = true;
				foreach (var set in Sets[i])
				{
					if (!set.IsSelected)
					{
						categoryShouldBeSelected = false;
					}
				}

				if (!categoryShouldBeSelected)
				{
					Categories[i].IsSelected = false;
				}
			}
		}

		void UpdateWasteButton()
		{
			bool isAnythingSelected = false;

			foreach (var set in Sets)
			{
				foreach (var item in set)
				{
					if (item.IsSelected) isAnythingSelected = true;
				}
			}

			foreach (var category in Categories)
			{
				if (category.IsSelected) isAnythingSelected = true;
			}

			if (isAnythingSelected)
			{
				WasteButton.Process(WasteButtonEvents.selected);
			}
			else
			{
				WasteButton.Process(WasteButtonEvents.unselected);
			}
		}

		/// <summary>
		/// Creating categories is disabled once the number of categories reaches the number of
		/// slots in Sets, which is MaxCategories.
		/// </summary>
		void UpdateCreateCategoryButton()
		{
			if (Categories.Count >= mCategoryManager.MaxCategories) 
			{
				CategoryCreateButton.IsEnabled = false;
			}
			else
			{
				CategoryCreateButton.IsEnabled = true;
			}
		}

		/// <summary>
		/// Category boxes can be clicked only during deletion. Leaving deletion disables them again
		/// but does not clear the set selections.
		/// </summary>
		void ActivateDeletion()
		{
			foreach(var category in Categories)
			{
				category.IsEnabled = true;
			}
		}

		void DeactivateDeletion()
		{
			foreach(var category in Categories)
			{
				category.IsEnabled = false;
			}
		}

		/// <summary>
		/// Storage is changed before the prompt closes and the waste button is told it is done. The
		/// final Load replaces all items, so earlier selections are gone.
		/// </summary>
		void DeletionConfirmed()
		{
			DeleteSelectedSetsAndCategories();

			DeleteConfirmationSection.Close();
			DeactivateDeletion();

			WasteButton.Process(WasteButtonEvents.done);

			Load();
		}

		/// <summary>
		/// Sets are removed by their stored category name and set name before any selected category
		/// is removed.
		/// </summary>
		void DeleteSelectedSetsAndCategories()
		{
			foreach (var set in Sets)
			{
				foreach (SetListItemViewModel item in set)
				{
					if (item.IsSelected)
					{
						mSetManager.RemoveSet(item.CategoryName, item.SetName);
					}	
				}
			}

			foreach (var category in Categories)
			{
				if(category.IsSelected)
				{
					mCategoryManager.RemoveCategory(category.CategoryName);
				}
			}
		}

		/// <summary>
		/// Cancelling leaves storage as it was, disables the category boxes and reports done to the
		/// waste button.
		/// </summary>
		void DeletionAbort()
		{
			DeleteConfirmationSection.Close();
			DeactivateDeletion();

			WasteButton.Process(WasteButtonEvents.done);
		}

		int GetAmountOfSelectedCategories()
		{
			int amount = 0;

			foreach (var category in Categories)
			{
				if (category.IsSelected) amount++;
			}

			return amount;
		}
	}
}
