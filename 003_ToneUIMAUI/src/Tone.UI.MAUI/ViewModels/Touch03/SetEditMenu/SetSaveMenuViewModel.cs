/*
 * Drives a modal for saving an array of recipes as a named set under a category. Open stores the
 * recipes, clears the error flag, fills in the name and reloads the categories. The save button's
 * click then runs Save, which asks SetManager to create the set in either a newly created category
 * or an existing one. A name clash brings up an overwrite prompt that removes and recreates the
 * set. Any other failure removes a category created in the same attempt and shows the exception
 * text through IsError and ErrorMessage. The menu closes after a successful save or through the
 * close button.
 */
namespace Tone.UI.MAUI
{
    using System;
    using Microsoft.Maui.Graphics;
    using Tone.Recipe.Database;
    using Tone.Recipe.Database.Bases;
    using Tone.Recipe.Database.Set;
    using Tone.Recipe.Exceptions;
    using Tone.Recipe.Models;

    /// <summary>
    /// Viewmodel for the set save menu view.
    /// </summary>
    public class SetSaveMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Reads and writes the category list under the path service's set location; it is built
        /// once in the constructor and reused by Open, Save and TrySaveSet.
        /// </summary>
        private CategoryManager mCategoryManager;
        private SetManager mSetManager;
        /// <summary>
        /// Recipes captured by the latest Open call and passed to both CreateSet calls; null until
        /// Open has run.
        /// </summary>
        private ToneRecipe[] mRecipes;
        /// <summary>
        /// True only once TrySaveSet has actually created a category in the current attempt, so
        /// Save's general error handler removes a category only if this menu made it.
        /// </summary>
        private bool mIsNewCreatedCategorie;
        private PathServiceBase mPathService;

        /// <summary>
        /// White at 75 % opacity, with RGBA components in the 0–1 range.
        /// </summary>
        private Color semiTransparentBackground = new Color(1, 1, 1, 0.75f);
        private bool isOpen;
        private RecipeNameInputViewModel nameInput;
        private CategorySelectorViewModel categorySelector;
        private ClickButtonViewModel saveButton;
        private ClickButtonViewModel closeButton;
        private bool isError;
        private string errorMessage;

        /// <summary>
        /// Gets or sets the semi transparent background of the menu.
        /// </summary>
        public Color SemiTransparentBackground
        {
            get => this.semiTransparentBackground;
            set
            {
                if (Equals(this.semiTransparentBackground, value))
                {
                    return;
                }

                this.semiTransparentBackground = value;
                this.OnPropertyChanged(nameof(this.SemiTransparentBackground));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is open.
        /// </summary>
        public bool IsOpen
        {
            get => this.isOpen;
            set
            {
                if (this.isOpen == value)
                {
                    return;
                }

                this.isOpen = value;
                this.OnPropertyChanged(nameof(this.IsOpen));
            }
        }

        /// <summary>
        /// Gets or sets the name input.
        /// </summary>
        public RecipeNameInputViewModel NameInput
        {
            get => this.nameInput;
            set
            {
                if (Equals(this.nameInput, value))
                {
                    return;
                }

                this.nameInput = value;
                this.OnPropertyChanged(nameof(this.NameInput));
            }
        }

        /// <summary>
        /// Gets or sets the category selector.
        /// </summary>
        public CategorySelectorViewModel CategorySelector
        {
            get => this.categorySelector;
            set
            {
                if (Equals(this.categorySelector, value))
                {
                    return;
                }

                this.categorySelector = value;
                this.OnPropertyChanged(nameof(this.CategorySelector));
            }
        }

        /// <summary>
        /// Gets or sets the save button.
        /// </summary>
        public ClickButtonViewModel SaveButton
        {
            get => this.saveButton;
            set
            {
                if (Equals(this.saveButton, value))
                {
                    return;
                }

                this.saveButton = value;
                this.OnPropertyChanged(nameof(this.SaveButton));
            }
        }

        /// <summary>
        /// Gets or sets the close button.
        /// </summary>
        public ClickButtonViewModel CloseButton
        {
            get => this.closeButton;
            set
            {
                if (Equals(this.closeButton, value))
                {
                    return;
                }

                this.closeButton = value;
                this.OnPropertyChanged(nameof(this.CloseButton));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in error state.
        /// </summary>
        public bool IsError
        {
            get => this.isError;
            set
            {
                if (this.isError == value)
                {
                    return;
                }

                this.isError = value;
                this.OnPropertyChanged(nameof(this.IsError));
            }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage
        {
            get => this.errorMessage;
            set
            {
                if (string.Equals(this.errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.errorMessage = value;
                this.OnPropertyChanged(nameof(this.ErrorMessage));
            }
        }

        /// <summary>
        /// Occurs when the menu has closed.
        /// </summary>
        public event Action Closed;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetSaveMenuViewModel"/> class.
        /// </summary>
        /// <param name="setManager">The set manager instance.</param>
        /// <param name="pathService">The path service instance.</param>
        public SetSaveMenuViewModel(SetManager setManager, PathServiceBase pathService)
        {
            this.mSetManager = setManager;
            this.mPathService = pathService;
            // The child view models and the button handlers are set up once per instance; Open
            // later refreshes their contents through NameInput.Name and UpdateCategories instead
            // of replacing them.
            this.NameInput = new RecipeNameInputViewModel("Name set");
            this.CategorySelector = new CategorySelectorViewModel(new[] { "Test" }, 7);
            this.SaveButton = new ClickButtonViewModel("save");
            this.SaveButton.Clicked += this.Save;
            this.CloseButton = new ClickButtonViewModel("X");
            this.CloseButton.Clicked += this.Close;

            // Uses the stored path service, so it has to come after mPathService is assigned.
            this.mCategoryManager = new CategoryManager(this.mPathService.SetLocation);
        }

        /// <summary>
        /// Opens the menu with the specified recipes.
        /// </summary>
        /// <param name="recipes">The recipes to store in the set.</param>
        /// <param name="setName">The set name.</param>
        public void Open(ToneRecipe[] recipes, string setName = "")
        {
            // The error flag is reset and the categories are reloaded on every open, so a stale
            // error flag or category list from an earlier session is not carried over;
            // ErrorMessage keeps its old text.
            this.mRecipes = recipes;
            this.IsOpen = true;
            this.IsError = false;
            this.NameInput.Name = setName;
            string[] categories = this.mCategoryManager.LoadCategories();
            this.CategorySelector.UpdateCategories(categories);
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            this.IsOpen = false;
        }

        /// <summary>
        /// Runs as the save button's Clicked handler and is async void so it can await the
        /// overwrite prompt. Close is reached only when a create or an overwrite returns without
        /// throwing, so otherwise the menu stays open with IsError set.
        /// </summary>
        private async void Save()
        {
            try
            {
                this.TrySaveSet();
                this.Close();
            }
            catch (NameAlreadyUsedException)
            {
                const string title = "Set already exists";
                const string message = "Set already exists. Do you want to overwrite?";
                const string accept = "ok";
                const string cancel = "cancel";

                // True means the accept button was pressed; on cancel nothing else happens and the
                // menu stays open without an error.
                bool answer = await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
                if (answer)
                {
                    try
                    {
                        this.OverwriteSet();
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        this.IsError = true;
                        this.ErrorMessage = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                // Removes the category only when this attempt created it; if CreateCategory itself
                // threw, mIsNewCreatedCategorie is still false and nothing is removed. Example: a
                // new category is created, CreateSet then throws, so the category is deleted
                // before the error is shown.
                if (this.CategorySelector.IsCreateMode && this.mIsNewCreatedCategorie)
                {
                    this.mCategoryManager.RemoveCategory(this.CategorySelector.NewCategory);
                }

                this.IsError = true;
                this.ErrorMessage = ex.Message;
            }
        }

        private void TrySaveSet()
        {
            // Reset first, so a flag left over from an earlier attempt cannot cause removal of a
            // category that this attempt did not create.
            this.mIsNewCreatedCategorie = false;
            if (this.CategorySelector.IsCreateMode)
            {
                this.mCategoryManager.CreateCategory(this.CategorySelector.NewCategory);
                // Set between the two calls, so only a CreateSet failure counts as leaving behind
                // a category created by this attempt.
                this.mIsNewCreatedCategorie = true;
                this.mSetManager.CreateSet(this.CategorySelector.NewCategory, this.NameInput.Name, this.mRecipes);
            }
            else
            {
                this.mSetManager.CreateSet(this.CategorySelector.SelectedCategory, this.NameInput.Name, this.mRecipes);
            }
        }

        /// <summary>
        /// Uses SelectedCategory and the current name, and removes the old set before creating the
        /// new one, so if CreateSet then throws, the old set is already gone.
        /// </summary>
        private void OverwriteSet()
        {
            this.mSetManager.RemoveSet(this.CategorySelector.SelectedCategory, this.NameInput.Name);
            this.mSetManager.CreateSet(this.CategorySelector.SelectedCategory, this.NameInput.Name, this.mRecipes);
        }
    }
}
