/*
 * Saves the current freestyle recipe into a category that the user picks or names in a selector.
 * Open reloads the category list from the freestyle recipe location and clears any error. The save
 * button runs Save, and the close button hides the menu and raises Closed. The actual saving is
 * handed to the freestyle menu passed to the constructor.
 */
using Microsoft.Maui.Graphics;
using System;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Bases;

namespace Tone.UI.MAUI
{
	public class SaveFreestyleRecipeMenuViewModel : BaseViewModel
	{
		/// <summary>
		/// Each instance creates its own path service, and its freestyle location is the root for
		/// the category manager.
		/// </summary>
		private Touch03PathService mPathService = new Touch03PathService();

		FreestyleMenuViewModel mFreestyleMenu;
		CategoryManager mCategoryManager;

		/// <summary>
		/// White at 75% opacity, with each component given in the range 0 to 1.
		/// </summary>
		Color _semiTransparentBackground = new Color(1, 1, 1, 0.75f);
		public Color SemiTransparentBackground
		{
			get => _semiTransparentBackground;
			set
			{
				if (Equals(_semiTransparentBackground, value)) return;
				_semiTransparentBackground = value;
				OnPropertyChanged(nameof(SemiTransparentBackground));
			}
		}

		bool _isOpen;
		public bool IsOpen
		{
			get => _isOpen;
			set
			{
				if (_isOpen == value) return;
				_isOpen = value;
				OnPropertyChanged(nameof(IsOpen));
			}
		}
		public event Action Closed;

		CategorySelectorViewModel _categorySelector;
		public CategorySelectorViewModel CategorySelector
		{
			get => _categorySelector;
			set
			{
				if (Equals(_categorySelector, value)) return;
				_categorySelector = value;
				OnPropertyChanged(nameof(CategorySelector));
			}
		}

		ClickButtonViewModel _saveButton;
		public ClickButtonViewModel SaveButton
		{
			get => _saveButton;
			set
			{
				if (Equals(_saveButton, value)) return;
				_saveButton = value;
				OnPropertyChanged(nameof(SaveButton));
			}
		}

		ClickButtonViewModel _closeButton;
		public ClickButtonViewModel CloseButton
		{
			get => _closeButton;
			set
			{
				if (Equals(_closeButton, value)) return;
				_closeButton = value;
				OnPropertyChanged(nameof(CloseButton));
			}
		}

		bool _isError = false;
		public bool IsError
		{
			get => _isError;
			set
			{
				if (_isError == value) return;
				_isError = value;
				OnPropertyChanged(nameof(IsError));
			}
		}

		string _errorMessage;
		public string ErrorMessage
		{
			get => _errorMessage;
			set
			{
				if (String.Equals(_errorMessage, value, StringComparison.Ordinal)) return;
				_errorMessage = value;
				OnPropertyChanged(nameof(ErrorMessage));
			}
		}
		public SaveFreestyleRecipeMenuViewModel(FreestyleMenuViewModel freestyleMenu)
		{
			mCategoryManager = new CategoryManager(mPathService.FreestyleRecipeLocation);

			mFreestyleMenu = freestyleMenu;

			var categories = mCategoryManager.LoadCategories();

			CategorySelector = new CategorySelectorViewModel(categories, 7);
			SaveButton = new ClickButtonViewModel("save");
			SaveButton.Clicked += Save;
			CloseButton = new ClickButtonViewModel("X");
			CloseButton.Clicked += Close;
		}

		public void Open()
		{
			IsOpen = true;
			IsError = false;
			var categories = mCategoryManager.LoadCategories();
			// Categories are read again every time the menu opens, so categories created or
			// deleted since construction show up.
			CategorySelector.UpdateCategories(categories);
		}

		public void Close()
		{
			IsOpen = false;
			Closed.Invoke();
		}


		async void Save()
		{
			// This is set only after CreateCategory returns, so a failure inside CreateCategory
			// itself does not trigger the rollback below.
			bool isNewCreatedCategorie = false;

			try
			{
				if (CategorySelector.IsCreateMode)
				{
					mCategoryManager.CreateCategory(CategorySelector.NewCategory);
					isNewCreatedCategorie = true;
					await mFreestyleMenu.SaveRecipeAsync(CategorySelector.NewCategory);
				}
				else
				{
					await mFreestyleMenu.SaveRecipeAsync(CategorySelector.SelectedCategory);
				}
			}
			catch(Exception e)
			{
				// If saving the recipe fails, a category created during this call is removed
				// again, and the exception message is then shown. When the save into an existing
				// category fails, that category is kept.
				if (CategorySelector.IsCreateMode && isNewCreatedCategorie)
				{
					mCategoryManager.RemoveCategory(CategorySelector.NewCategory);
				}

				IsError = true;
				ErrorMessage = e.Message;
			}
		}
	}
}
