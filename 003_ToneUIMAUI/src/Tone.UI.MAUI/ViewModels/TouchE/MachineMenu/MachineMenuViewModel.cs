/*
 * Coordinates the machine screen by linking the machine list, the four recipe slots and the shared
 * recipe selection menu. Pressing a slot in MachineRecipes stores the slot index and opens the
 * selection menu. When that menu reports a recipe, the recipe is loaded from the advanced recipe
 * file manager and numbered after the stored slot. It is then sent to every selected machine, or,
 * when no machine is selected, shown in the slot and kept locally. The slot index lives in
 * mButtonNumber between those two events, so a chosen recipe goes to the slot pressed most
 * recently.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Tone.Machine.New;
using Tone.Recipe;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Models;
using Tone.Recipe.Models.TouchE;
using Tone.UI.MAUI.ViewModels.Bases;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.TouchE.AdvancedMenu;
using Tone.UI.MAUI.ViewModels.TouchE.RecipeSelection;

namespace Tone.UI.MAUI.ViewModels.TouchE.MachineMenu
{
    public class MachineMenuViewModel : MenuViewModel
    {
        /// <summary>
        /// Number of recipe slots; it sizes mChoosenRecipes and the copy made in GetSetRecipes.
        /// </summary>
        private const int nRecipes = 4;

        private TouchEMachineManager mMachineManager;
        private RecipeSelectionMenuViewModel mRecipeSelectionMenu;

        /// <summary>
        /// Slot index from the last SelectRecipe call, read by SetRecipeNumber once the selection
        /// menu returns a recipe; it is 0 until a slot is pressed.
        /// </summary>
        private int mButtonNumber;
        private AdvancedRecipeFileManger mAdvancedRecipeFileManager;

        private MachineListViewModel mMachineList;
        public MachineListViewModel MachineList
        {
            get { return mMachineList; }
            set 
            {
                if (Equals(mMachineList, value))
                {
                    return;
                }
                mMachineList = value;
                OnPropertyChanged();
            }
        }

        private MachineRecipesViewModel mMachineRecipes;
        public MachineRecipesViewModel MachineRecipes
        {
            get { return mMachineRecipes; }
            set 
            {
                if (Equals(mMachineRecipes, value))
                {
                    return;
                }
                mMachineRecipes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Recipes picked while no machine is selected, stored at the index given by the recipe's
        /// Number.
        /// </summary>
        private TouchERecipe[] mChoosenRecipes = new TouchERecipe[nRecipes];

        public MachineMenuViewModel(
            TouchEMachineManager machineManager,
            AdvancedRecipeFileManger advancedRecipeFileManager,
            MachineListViewModel machineList,
            RecipeSelectionMenuViewModel recipeSelectionMenu)
        {
            mMachineManager = machineManager;
            mAdvancedRecipeFileManager = advancedRecipeFileManager;
            MachineList = machineList;
            mRecipeSelectionMenu = recipeSelectionMenu;

            MachineList.SelectedMachinesChanged += SelectedMachinesChanged;

            // MachineRecipes is built on the same MachineList instance, so it reacts to the same
            // selection changes as this view model.
            MachineRecipes = new MachineRecipesViewModel(MachineList);
            MachineRecipes.RecipeSelected += SelectRecipe;

            // Selected is an Action, so this async lambda runs as async void: the menu's Invoke
            // returns at the first await, and an exception from RecipeSelected is not thrown back
            // to the Invoke call.
            mRecipeSelectionMenu.Selected += async (recipe) => await RecipeSelected(recipe);
        }

        #region Menu

        /// <summary>
        /// MachineRecipes.Open clears the slot buttons and set name, so opening always starts with
        /// empty slots whatever the current selection.
        /// </summary>
        public override void Open()
        {
            IsOpen = true;
            MachineList.Open();
            MachineRecipes.Open();
        }

        public override void Close()
        {
            IsOpen = false;
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Show and Hide only flip IsOpen, unlike Open, so the list and slot contents are left as
        /// they were.
        /// </summary>
        public void Show()
        {
            IsOpen = true;
        }

        public void Hide()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Copies the first nRecipes entries into a new array; the input needs at least four
        /// elements, or the loop throws IndexOutOfRangeException.
        /// </summary>
        private ToneRecipe[] GetSetRecipes(ToneRecipe[] recipes)
        {
            ToneRecipe[] orderedRecipes = new ToneRecipe[nRecipes];
            for (int i = 0; i < nRecipes; i++)
            {
                orderedRecipes[i] = recipes[i];
            }
            return orderedRecipes;
        }

        #endregion
        #region Events

        private void SelectedMachinesChanged(ToneMachineViewModel[] selectedMachines)
        {
        }

        /// <summary>
        /// The button's IsSelected state decides whether the list allows several machines to be
        /// selected at once.
        /// </summary>
        private void SelectMultipleMachinesClicked(SelectionButtonViewModel button)
        {
            if (button.IsSelected)
            {
                MachineList.EnableMultipleSelection();
            }
            else
            {
                MachineList.DisableMultipleSelection();
            }
        }

        /// <summary>
        /// Receives the pressed button's index (0 to 3) from MachineRecipes and keeps it for the
        /// recipe that the selection menu returns.
        /// </summary>
        private void SelectRecipe(int buttonNumber)
        {
            mButtonNumber = buttonNumber;
            mRecipeSelectionMenu.Open();
        }

        /// <summary>
        /// Load, then number, then dispatch. Example: slot 2 pressed, a coffeeAdvanced recipe is
        /// chosen, Number becomes 2; with no machine selected it is shown on button 2 and stored in
        /// mChoosenRecipes[2].
        /// </summary>
        private async Task RecipeSelected(ToneRecipeInfo recipeInfo)
        {
            TouchERecipe recipe = LoadRecipeFromDatabase(recipeInfo);
            SetRecipeNumber(recipe);

            if (MachineList.IsMachineSelected)
            {
                await SendNewSelectedRecipeAsync(recipe);
            }
            else
            {
                MachineRecipes.ShowRecipe(recipe.Number, recipe);
                mChoosenRecipes[recipe.Number] = recipe;
            }
        }

        #endregion

        /// <summary>
        /// Tea advanced recipes are shifted by 4, so slot 1 gives Number 5; every other type keeps
        /// the slot index unchanged.
        /// </summary>
        private void SetRecipeNumber(TouchERecipe recipe)
        {
            recipe.Number = mButtonNumber;

            if (recipe.RecipeType == RecipeTypes.teaAdvanced)
            {
                recipe.Number = recipe.Number + 4;
            }
        }

        /// <summary>
        /// Sends run one machine after another, each awaited before the next; if a send throws, the
        /// remaining machines and the UpdateSelectedMachines call are skipped.
        /// </summary>
        private async Task SendNewSelectedRecipeAsync(TouchERecipe recipe)
        {
            foreach (var selectedMachine in MachineList.GetSelectedMachines())
            {
                await mMachineManager.SendAsync(selectedMachine.Model.MachineIdentifier, recipe);
            }
            MachineList.UpdateSelectedMachines(recipe, "");
        }

        /// <summary>
        /// Only coffeeAdvanced is loaded; any other type throws NotSupportedException, which ends
        /// RecipeSelected before any numbering or sending.
        /// </summary>
        private TouchERecipe LoadRecipeFromDatabase(ToneRecipeInfo recipeInfo)
        {
            switch (recipeInfo.RecipeType)
            {
                case RecipeTypes.coffeeAdvanced:
                    return (TouchERecipe)mAdvancedRecipeFileManager.LoadRecipe(recipeInfo);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the selected machine only when exactly one is selected; zero or several
        /// selections throw.
        /// </summary>
        private ToneMachineViewModel GetSelectedMachine()
        {
            var machines = MachineList.GetSelectedMachines();
            if (machines.Count() == 1)
            {
                return machines[0];
            }
            else
            {
                throw new Exception("Invalid machine selected");
            }
        }
    }
}
