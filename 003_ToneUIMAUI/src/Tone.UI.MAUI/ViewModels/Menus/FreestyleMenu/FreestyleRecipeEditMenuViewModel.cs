/*
 * Drives the freestyle recipe editor. It lists recipe categories from storage and keeps each
 * category's recipes in the Recipes slot with the same index. It runs in one of three modes: a
 * loading mode, where clicking a recipe reports it through Selected, and a deletion mode and an
 * export mode, entered through the waste and export buttons. Load reads categories before recipes,
 * because recipes are fetched by the category names it has just loaded. Category and recipe clicks
 * update the selection and send selected or unselected events to both buttons. Confirming the
 * waste button opens a deletion prompt, and confirming export sends the selected recipe files to
 * the export service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Models;
using Tone.UI.MAUI.Services.RecipeSharing;

namespace Tone.UI.MAUI
{
	public class FreestyleRecipeEditMenuViewModel : MenuViewModel
	{
		/// <summary>
		/// True while a recipe click picks that recipe for loading; false while recipes are being
		/// selected for deletion or export.
		/// </summary>
		bool mIsLoadingMode = true;

		PathServiceBase mPathService;
		CategoryManager mCategoryManager;
		FreestyleRecipeFileManger mFileManager;

		public event Action Opened = () => {};
		public event Action<ToneRecipeInfo> Selected = (recipe) => {};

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
		/// Recipes[i] holds the recipes of Categories[i]. The array has MaxCategories slots, is
		/// built once in the constructor, and later loads only clear and refill it.
		/// </summary>
		ObservableCollection<ToneRecipeViewModel>[] _recipes;
		public ObservableCollection<ToneRecipeViewModel>[] Recipes
		{
			get => _recipes;
			set
			{
				if (Equals(Recipes, value)) return;
				_recipes = value;
				OnPropertyChanged(nameof(Recipes));
			}
		}

		CategoryCreateButtonViewModel _setCreateButton;
		public CategoryCreateButtonViewModel CategoryCreateButton
		{
			get => _setCreateButton;
			set
			{
				if (Equals(_setCreateButton, value)) return;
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
				if (Equals(_setCreateSection, value)) return;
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
				if (Equals(_deleteConfirmationSection, value)) return;
				_deleteConfirmationSection = value;
				OnPropertyChanged(nameof(DeleteConfirmationSection));
			}
		}

		ClickButtonViewModel _importButton;
		public ClickButtonViewModel ImportButton
		{
			get => _importButton;
			set
			{
				if(Equals(_importButton, value)) return;
				_importButton = value;
				OnPropertyChanged(nameof(ImportButton));
			}
		}

		WasteButtonViewModel _exportButton;
		public WasteButtonViewModel ExportButton
		{
			get => _exportButton;
			set
			{
				if(Equals(_exportButton, value)) return;
				_exportButton = value;
				OnPropertyChanged(nameof(ExportButton));
			}
		}

		WasteButtonViewModel _wasteButton;
		public WasteButtonViewModel WasteButton
		{
			get => _wasteButton;
			set
			{
				if (Equals(_wasteButton, value)) return;
				_wasteButton = value;
				OnPropertyChanged(nameof(WasteButton));
			}
		}


		public FreestyleRecipeEditMenuViewModel(FreestyleRecipeFileManger fileManager, PathServiceBase pathService)
		{
			// variables
			mFileManager = fileManager;
			mPathService = pathService;

			mCategoryManager = new CategoryManager(mPathService.FreestyleRecipeLocation);

			// Every slot is created up front, so each Load can clear and refill the same
			// collections without replacing the array.
			Recipes = new ObservableCollection<ToneRecipeViewModel>[mCategoryManager.MaxCategories];
			for (int i = 0; i < mCategoryManager.MaxCategories; i++) 
			{
				Recipes[i] = new ObservableCollection<ToneRecipeViewModel>();
			}

			// category create button
			CategoryCreateButton = new CategoryCreateButtonViewModel(Resources.Styles.Colors.FreestyleCategoryCreate);
			CategoryCreateButton.Clicked += ManageCategoryCreateSection;

			// category create section
			CategoryCreateSection = new CategoryCreateSectionViewModel(mPathService.FreestyleRecipeLocation);
			// Reloading after a category is written shows the new category and checks again
			// whether the create button should stay enabled.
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
			WasteButton.Activated += EnableDeletion;
			WasteButton.Deactivated += DisableRecipeSelection;
			WasteButton.Confirmed += () =>
			{
				// The prompt is given only the number of selected categories, not the number of
				// selected recipes.
				DeleteConfirmationSection.Open(GetAmountOfSelectedCategories());
			};

			// import button
			ImportButton = new ClickButtonViewModel("");
			ImportButton.Clicked += ImportRecipe;

			// export button
			ExportButton = new WasteButtonViewModel();
			ExportButton.Activated += EnableExport;
			ExportButton.Deactivated += DisableRecipeSelection;
			ExportButton.Confirmed += ExportRecipes;

			// load
			Load();
		}

		public override void Open()
		{
			// Load runs before the mode reset, so the lists match storage at the moment the menu
			// opens.
			IsOpen = true;
			Load();

			// Opening always returns to loading mode with both sections closed and both buttons
			// idle, whatever state the menu was left in.
			mIsLoadingMode = true;

			CategoryCreateSection.Close();
			DeleteConfirmationSection.Close();

			WasteButton.State = WasteButtonStates.idle;
			ExportButton.State = WasteButtonStates.idle;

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
			LoadRecipes();
		}

		void LoadCategories()
		{
			// load categories
			Categories = new ObservableCollection<CategoryTitleBoxViewModel>();
			// Each load builds a new collection and new category boxes with new click handlers, so
			// the previous boxes and their selection are dropped.
			string[] categories = mCategoryManager.LoadCategories();
			foreach(var category in categories)
			{
				var c = new CategoryTitleBoxViewModel(category, Resources.Styles.Colors.FreestyleCategoryCreate);
				c.Clicked += CategoryClicked;
				Categories.Add(c);
			}

			UpdateCreateCategoryButton();
		}

		void LoadRecipes()
		{
			ClearRecipes();

			// Recipes go into the slot that matches their category's index, which relies on there
			// being no more categories than Recipes has slots.
			for(int i = 0; i < Categories.Count; i++) 
			{
				ToneRecipeInfo[] recipes = mFileManager.LoadRecipeInfo(Categories[i].CategoryName);

				foreach(var recipe in recipes)
				{
					var r = new ToneRecipeViewModel(recipe);
					r.Clicked += RecipeClicked;
					r.IsEnabled = true;
					Recipes[i].Add(r);
				}
			}
		}

		void ClearRecipes()
		{
			for (int i = 0; i < Recipes.Length; i++)
			{
				Recipes[i].Clear();
			}
		}

		void ManageCategoryCreateSection()
		{
			// The create section opens only when the create button is selected and the waste
			// button is idle; in every other case it closes.
			if (CategoryCreateButton.IsSelected)
			{
				if (WasteButton.State == WasteButtonStates.idle)
				{
					CategoryCreateSection.Open();
				}
				else
				{
					CategoryCreateSection.Close();
				}
			}
			else
			{
				CategoryCreateSection.Close();
			}
		}


		void CategoryClicked(CategoryTitleBoxViewModel category)
		{
			// Boxes from an earlier load are no longer in Categories, so their clicks are ignored.
			if (!Categories.Contains(category)) return;

			int index = Categories.IndexOf(category);

			// A category's selection state is copied onto each of its recipes; for example,
			// selecting a category with 3 recipes selects all 3.
			foreach (var recipe in Recipes[index])
			{
				recipe.IsSelected = category.IsSelected;
			}

			UpdateButtons();
		}

		void RecipeClicked(ToneRecipeViewModel recipe)
		{
			// In loading mode the click only reports the recipe model; in the other modes the
			// category and button states are recalculated from the recipes.
			if (mIsLoadingMode)
			{
				Selected.Invoke(recipe.RecipeModel);
			}
			else
			{
				UpdateCategorySelection();
				UpdateButtons();
			}
		}

		/// <summary>
		/// This can only clear a category's selection, never set it. A category stays selected
		/// while all of its recipes are selected and is deselected as soon as one is not. A
		/// category with no recipes keeps its current state.
		/// </summary>
		void UpdateCategorySelection()
		{
			for (int i = 0; i < Categories.Count; i++)
			{
				bool categoryShouldBeSelected = true;
				foreach (var recipe in Recipes[i])
				{
					if (!recipe.IsSelected)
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

		/// <summary>
		/// One selected recipe or category is enough to send the selected event to both the waste
		/// and the export button; with nothing selected, both get unselected.
		/// </summary>
		void UpdateButtons()
		{
			bool isAnythingSelected = false;

			foreach (var set in Recipes)
			{
				foreach (var recipe in set)
				{
					if (recipe.IsSelected) isAnythingSelected = true;
				}
			}

			foreach (var category in Categories)
			{
				if (category.IsSelected) isAnythingSelected = true;
			}

			if (isAnythingSelected)
			{
				WasteButton.Process(WasteButtonEvents.selected);
				ExportButton.Process(WasteButtonEvents.selected);
			}
			else
			{
				WasteButton.Process(WasteButtonEvents.unselected);
				ExportButton.Process(WasteButtonEvents.unselected);
			}
		}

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
		/// DisableRecipeSelection switches back to loading mode, so EnableCategorySelection has to
		/// run after it to leave the menu in selection mode with the category boxes clickable.
		/// </summary>
		void EnableDeletion()
		{
			ExportButton.State = WasteButtonStates.idle;
			DisableRecipeSelection();
			EnableCategorySelection();
		}

		/// <summary>
		/// Export mode clears the previous selection and keeps the category boxes disabled, so
		/// recipes are picked one at a time. The mode flag is set after the clear for the same
		/// ordering reason as in EnableDeletion.
		/// </summary>
		void EnableExport()
		{
			WasteButton.State = WasteButtonStates.idle;
			DisableRecipeSelection();

			mIsLoadingMode = false;
		}

		void EnableCategorySelection()
		{
			foreach (var category in Categories)
			{
				category.IsEnabled = true;
			}

			mIsLoadingMode = false;
		}

		/// <summary>
		/// Returns to loading mode: clears every recipe selection and disables the category boxes.
		/// The categories' IsSelected flags are left unchanged here.
		/// </summary>
		void DisableRecipeSelection()
		{
			foreach (var set in Recipes)
			{
				foreach (var recipe in set)
				{
					recipe.IsSelected = false;
				}
			}

			foreach (var category in Categories)
			{
				category.IsEnabled = false;
			}

			mIsLoadingMode = true;
		}

		/// <summary>
		/// Storage is changed first. Then the prompt and selection are reset, the waste button is
		/// told the action is done, and Load rebuilds both lists from storage.
		/// </summary>
		void DeletionConfirmed()
		{
			DeleteSelectedSetsAndCategories();

			DeleteConfirmationSection.Close();
			DisableRecipeSelection();

			WasteButton.Process(WasteButtonEvents.done);

			Load();
		}

		/// <summary>
		/// Selected recipes are removed before selected categories.
		/// </summary>
		void DeleteSelectedSetsAndCategories()
		{
			foreach (var set in Recipes)
			{
				foreach (var recipe in set)
				{
					if (recipe.IsSelected)
					{
						mFileManager.RemoveRecipe(recipe.RecipeModel);
					}
				}
			}

			foreach (var category in Categories)
			{
				if (category.IsSelected)
				{
					mCategoryManager.RemoveCategory(category.CategoryName);
				}
			}
		}

		/// <summary>
		/// Cancelling leaves storage unchanged and returns the menu to loading mode with the waste
		/// button reset.
		/// </summary>
		void DeletionAbort()
		{
			DeleteConfirmationSection.Close();
			DisableRecipeSelection();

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

		/// <summary>
		/// This runs as an event handler and nothing awaits it. Any exception from picking or
		/// importing is caught and dropped, which leaves the lists as they were. Only the recipes
		/// are reloaded afterwards, not the categories.
		/// </summary>
		async void ImportRecipe()
		{
			try
			{
				var path = await FilePickerService.PickFileAsync();
				mFileManager.ImportRecipe(path);
				LoadRecipes();
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Collects the file location of each selected recipe in category order and passes the list
		/// to the export service. Only after the export finishes does it clear the selection and
		/// report done to the export button.
		/// </summary>
		async void ExportRecipes()
		{
			var recipePaths = new List<string>();

			foreach (var set in Recipes)
			{
				foreach (var recipe in set)
				{
					if (recipe.IsSelected)
					{
						recipePaths.Add(mFileManager.GetLocation(recipe.RecipeModel));
					}
				}
			}

			await RecipeExportService.ExportRecipesAsync(recipePaths);
			DisableRecipeSelection();

			ExportButton.Process(WasteButtonEvents.done);
		}
	}
}
