/*
 * Drives the four recipe buttons of the machine screen and the set name shown above them,
 * following the machine list's selection. With one machine selected, the buttons show that
 * machine's set name and four recipes. With none, the buttons are cleared. With several, every
 * button switches to a choose-recipe state. After each of these, RecipesShown or NoRecipesShown is
 * raised. A button click becomes RecipeSelected carrying the button's index, which the owner uses
 * to pick a recipe for that slot.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Models.TouchE;
using Tone.UI.MAUI.Services.Settings;
using Tone.UI.MAUI.ViewModels.Bases;
using Tone.UI.MAUI.ViewModels.Bases.Machine;

namespace Tone.UI.MAUI.ViewModels.TouchE.MachineMenu
{
    public class MachineRecipesViewModel : BaseViewModel
    {
        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so Invoke needs no null check when nothing has
        /// subscribed.
        /// </summary>
        public event Action<int> RecipeSelected = (int recipeNumber) => { };
        public event Action RecipesShown = () => { };
        public event Action NoRecipesShown = () => { };

        #endregion
        #region SetName

        /// <summary>
        /// Starts empty and is reset to empty whenever no single machine is shown.
        /// </summary>
        private string mSetName = "";
        public string SetName
        {
            get { return mSetName; }
            set
            {
                // Ordinal comparison, so only an exact text change raises a notification.
                if (string.Equals(mSetName, value, StringComparison.Ordinal))
                {
                    return;
                }
                mSetName = value;
                OnPropertyChanged();
            }
        }

        #endregion
        #region RecipeButtons

        private MachineListViewModel mMachineList;

        private const int nRecipes = 4;

        /// <summary>
        /// Holds the same four buttons as RecipeButton0 to RecipeButton3 so loops and ShowRecipe
        /// can reach them by index; each button's constructor index equals its array position,
        /// which SelectRecipe relies on.
        /// </summary>
        private RecipeSelectionButtonViewModel[] mRecipeButtons = new RecipeSelectionButtonViewModel[nRecipes];

        private RecipeSelectionButtonViewModel mRecipeButton0;
        public RecipeSelectionButtonViewModel RecipeButton0
        {
            get { return mRecipeButton0; }
            set 
            {
                if (Equals(mRecipeButton0, value))
                {
                    return;
                }
                mRecipeButton0 = value;
                OnPropertyChanged();
            }
        }

        private RecipeSelectionButtonViewModel mRecipeButton1;
        public RecipeSelectionButtonViewModel RecipeButton1
        {
            get { return mRecipeButton1; }
            set 
            {
                if (Equals(mRecipeButton1, value))
                {
                    return;
                }
                mRecipeButton1 = value;
                OnPropertyChanged();
            }
        }

        private RecipeSelectionButtonViewModel mRecipeButton2;
        public RecipeSelectionButtonViewModel RecipeButton2
        {
            get { return mRecipeButton2; }
            set 
            {
                if (Equals(mRecipeButton2, value))
                {
                    return;
                }
                mRecipeButton2 = value;
                OnPropertyChanged();
            }
        }

        private RecipeSelectionButtonViewModel mRecipeButton3;
        public RecipeSelectionButtonViewModel RecipeButton3
        {
            get { return mRecipeButton3; }
            set 
            {
                if (Equals(mRecipeButton3, value))
                {
                    return;
                }
                mRecipeButton3 = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public MachineRecipesViewModel(
            MachineListViewModel machineListViewModel)
        {
            mMachineList = machineListViewModel;
            // The owning MachineMenuViewModel subscribes to this same list, so both react to one
            // selection change.
            mMachineList.SelectedMachinesChanged += SelectedMachinesChanged;

            RecipeButton0 = new RecipeSelectionButtonViewModel(0);
            mRecipeButtons[0] = RecipeButton0;

            RecipeButton1 = new RecipeSelectionButtonViewModel(1);
            mRecipeButtons[1] = RecipeButton1;

            RecipeButton2 = new RecipeSelectionButtonViewModel(2);
            mRecipeButtons[2] = RecipeButton2;

            RecipeButton3 = new RecipeSelectionButtonViewModel(3);
            mRecipeButtons[3] = RecipeButton3;

            // All buttons share one click handler, which tells them apart by their Index.
            for (int i = 0; i < nRecipes; i++)
            {
                mRecipeButtons[i].Clicked += SelectRecipe;
                mRecipeButtons[i].ShowNothing();
            }
        }

        #region Menu

        /// <summary>
        /// Clears the set name and buttons and raises NoRecipesShown regardless of the current
        /// selection.
        /// </summary>
        public void Open()
        {
            ShowNothing();
        }



        #endregion
        #region Show

        /// <summary>
        /// recipeNumber must be 0 to 3; a recipe numbered 5 (a tea advanced recipe in slot 1) would
        /// throw IndexOutOfRangeException here.
        /// </summary>
        public void ShowRecipe(int recipeNumber, TouchERecipe recipe)
        {
            mRecipeButtons[recipeNumber].ShowRecipe(recipe.Name, recipe.RecipeType);
        }

        /// <summary>
        /// True only when all four buttons report HasRecipe; a single empty button makes the result
        /// false.
        /// </summary>
        public bool IsSetComplete()
        {
            bool IsComplete = true;
            for (int i = 0; i < nRecipes; i++)
            {
                if (!mRecipeButtons[i].HasRecipe)
                {
                    IsComplete = false;
                }
            }
            return IsComplete;
        }

        #endregion
        #region Events

        private void SelectRecipe(RecipeSelectionButtonViewModel recipeButton)
        {
            RecipeSelected.Invoke(recipeButton.Index);
        }

        /// <summary>
        /// Zero, one and several selections each get their own display; a null array would throw on
        /// Length.
        /// </summary>
        private void SelectedMachinesChanged(ToneMachineViewModel[] selectedMachines)
        {
            if (selectedMachines.Length == 1)
            {
                ShowRecipesOfMachine(selectedMachines[0]);
            }
            else if (selectedMachines.Length == 0)
            {
                ShowNothing();
            } 
            else if (selectedMachines.Length > 1)
            {
                ShowChooseRecipe();
            }
        }

        #endregion

        /// <summary>
        /// The machine's Recipes list needs at least four entries; recipe i is shown on button i.
        /// </summary>
        private void ShowRecipesOfMachine(ToneMachineViewModel machine)
        {
            SetName = machine.Model.SetName;
            for (int i = 0; i < nRecipes; i++)
            {
                mRecipeButtons[i].ShowRecipe(machine.Model.Recipes[i].Name, machine.Model.Recipes[i].RecipeType);
            }
            RecipesShown.Invoke();
        }

        private void ShowNothing()
        {
            SetName = "";
            for (int i = 0; i < nRecipes; i++)
            {
                mRecipeButtons[i].ShowNothing();
            }
            NoRecipesShown.Invoke();
        }

        /// <summary>
        /// Shows the choose-recipe state but raises NoRecipesShown, the same event as ShowNothing.
        /// </summary>
        private void ShowChooseRecipe()
        {
            SetName = "";
            for (int i = 0; i < nRecipes; i++)
            {
                mRecipeButtons[i].ShowChooseRecipe();
            }
            NoRecipesShown.Invoke();
        }
    }
}
