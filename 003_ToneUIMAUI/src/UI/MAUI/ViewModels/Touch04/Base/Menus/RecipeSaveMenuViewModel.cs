/*
 * Backs the dialog that saves the current recipe under a category. The constructor builds the info
 * input, fills a category selector from the CategoryManager, and wires the save and close buttons
 * to Save and Close. Open should be called before each showing: it clears the error flag and
 * reloads the categories so the selector sees any added since construction. Save passes the chosen
 * category name to the observer's SaveRecipeAsync. When a new category is being created, Save
 * makes the category first and removes it again if saving fails, and failures surface through
 * IsError and ErrorMessage rather than exceptions.
 */
using Microsoft.Maui;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;

using Tone.Recipe.Database.Bases;
using Tone.Recipe.Models;

using Tone.UI.MAUI.ViewModels.Touch04.Base.Interfaces;
using Tone.UI.MAUI.Touch04;

namespace Tone.UI.MAUI.ViewModels.Touch04.Base.Menus
{
    public class RecipeSaveMenuViewModel : BaseViewModel
    {
        public event Action Closed;
        public Color SemiTransparentBackground
        {
            get => semiTransparentBackground;
            set
            {
                if (Equals(semiTransparentBackground, value))
                {
                    return;
                }
                semiTransparentBackground = value;
                OnPropertyChanged(nameof(SemiTransparentBackground));
            }
        }
        /// <summary>
        /// The default backdrop is white at 75 percent opacity; the MAUI Color constructor takes
        /// red, green, blue and alpha as floats from 0 to 1.
        /// </summary>
        private Color semiTransparentBackground = new Color(1, 1, 1, 0.75f);

        /// <summary>
        /// Receives the save request; this view model only decides which category name to pass to
        /// it.
        /// </summary>
        private IRecipeSaveMenuObserver mObservingMenu;
        /// <summary>
        /// Built from the category location given to the constructor and used by Open, Save and the
        /// rollback in the catch block.
        /// </summary>
        private CategoryManager mCategoryManager;

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                if (isOpen == value)
                {
                    return;
                }
                isOpen = value;
                OnPropertyChanged(nameof(IsOpen));
            }
        }

        private bool isOpen;

        public RecipeInfoInputViewModel RecipeInfoInput
        {
            get => recipeInfoInput;
            set
            {
                if (Equals(recipeInfoInput, value))
                {
                    return;
                }
                recipeInfoInput = value;
                OnPropertyChanged(nameof(RecipeInfoInput));
            }
        }
        private RecipeInfoInputViewModel recipeInfoInput;

        public CategorySelectorViewModel CategorySelector
        {
            get => categorySelector;
            set
            {
                if (Equals(categorySelector, value))
                {
                    return;
                }
                categorySelector = value;
                OnPropertyChanged(nameof(CategorySelector));
            }
        }
        private CategorySelectorViewModel categorySelector;

        public ClickButtonViewModel SaveButton
        {
            get => saveButton;
            set
            {
                if (Equals(saveButton, value))
                {
                    return;
                }
                saveButton = value;
                OnPropertyChanged(nameof(SaveButton));
            }
        }
        private ClickButtonViewModel saveButton;

        public ClickButtonViewModel CloseButton
        {
            get => closeButton;
            set
            {
                if (Equals(closeButton, value))
                {
                    return;
                }
                closeButton = value;
                OnPropertyChanged(nameof(CloseButton));
            }
        }
        private ClickButtonViewModel closeButton;

        public bool IsError
        {
            get => isError;
            set
            {
                if (isError == value)
                {
                    return;
                }
                isError = value;
                OnPropertyChanged(nameof(IsError));
            }
        }
        private bool isError;

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                if (string.Equals(errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }
        private string errorMessage;

        public RecipeSaveMenuViewModel(IRecipeSaveMenuObserver observingMenu,
            string recipeCategoryLocation, RecipeTypes recipeType1, RecipeTypes recipeType2)
        {
            mObservingMenu = observingMenu;
            // recipeType1 and recipeType2 go straight to the info input and are not used anywhere
            // else in this class.
            RecipeInfoInput = new RecipeInfoInputViewModel(recipeType1, recipeType2);
            mCategoryManager = new CategoryManager(recipeCategoryLocation);
            string[] categories = mCategoryManager.LoadCategories();
            // The initial list comes from the manager at construction; Open later refreshes it
            // through UpdateCategories instead of replacing CategorySelector.
            CategorySelector = new CategorySelectorViewModel(categories, 7);
            SaveButton = new ClickButtonViewModel("save");
            SaveButton.Clicked += Save;
            CloseButton = new ClickButtonViewModel("X");
            CloseButton.Clicked += Close;
        }

        public void Open()
        {
            IsOpen = true;
            // Only the flag is cleared; ErrorMessage keeps its last text until the next failure
            // overwrites it.
            IsError = false;
            string[] categories = mCategoryManager.LoadCategories();
            CategorySelector.UpdateCategories(categories);
        }

        public void Close()
        {
            IsOpen = false;
            // Raised after IsOpen is already false, so handlers see the menu as closed.
            Closed.Invoke();
        }

        /// <summary>
        /// async void because it is attached directly to the Clicked event; exceptions from
        /// CreateCategory or the awaited save are caught below and turned into IsError and
        /// ErrorMessage instead of reaching the button.
        /// </summary>
        private async void Save()
        {
            bool isNewCreatedCategorie = false;
            try
            {
                if (CategorySelector.IsCreateMode)
                {
                    //Save explicitly if create mode
                    mCategoryManager.CreateCategory(CategorySelector.NewCategory);
                    // Set only after CreateCategory returns, so if creating the category itself
                    // throws, the catch block does not try to remove it.
                    isNewCreatedCategorie = true;
                    await mObservingMenu.SaveRecipeAsync(CategorySelector.NewCategory);
                }
                else
                {
                    // Save implicitly if existing categorie 
                    await mObservingMenu.SaveRecipeAsync(CategorySelector.SelectedCategory);
                }
            }
            catch (Exception e)
            {   //Undo in case directory got created but recipe didnt get saved
                // The non-short-circuit & evaluates both flags, and removal happens only when a
                // category was created in this call while the selector is in create mode. Example:
                // CreateCategory succeeds, then SaveRecipeAsync throws, so the new category is
                // removed and the error is shown.
                if (CategorySelector.IsCreateMode & isNewCreatedCategorie)
                {
                    mCategoryManager.RemoveCategory(CategorySelector.NewCategory);
                }
                IsError = true;
                ErrorMessage = e.Message;
            }
        }
    }
}
