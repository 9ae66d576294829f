/*
 * Drives the Touch03 machine menu, which fills four recipe slots on machines either one recipe at
 * a time or as a whole saved set. Choosing a slot stores its number and opens the recipe selection
 * menu. The recipe that comes back is loaded from the matching file manager and sent to every
 * selected machine; if no machine is selected, it is kept in mChoosenRecipes to compose a set. The
 * set select, edit and save menus hook in through events. Selecting a set sends all of its recipes
 * plus the set name to the selected machines. Editing a set loads it into the slots with no
 * machine selected, and saving takes either the single selected machine's recipes or the composed
 * ones.
 */
using System.Runtime.CompilerServices;

using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Bases;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Set;
using Tone.Recipe.Database.Bases.Touch03;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Touch03.RecipeSelection;

namespace Tone.UI.MAUI.ViewModels.Touch03.MachineMenu
{
    public class MachineMenuViewModel : MenuViewModel
    {
        /// <summary>
        /// Number of recipe slots; it sizes mChoosenRecipes and bounds the copy loop in EditSet.
        /// </summary>
        private const int nRecipes = 4;

        public MachineListViewModel MachineList
        {
            get => machineList;
            set
            {
                if (Equals(machineList, value))
                {
                    return;
                }
                machineList = value;
                OnPropertyChanged(nameof(MachineList));
            }
        }
        private MachineListViewModel machineList;

        public MachineRecipesViewModel MachineRecipes
        {
            get => machineRecipes;
            set
            {
                if (Equals(machineRecipes, value))
                {
                    return;
                }
                machineRecipes = value;
                OnPropertyChanged(nameof(MachineRecipes));
            }
        }
        private MachineRecipesViewModel machineRecipes;

        public ClickButtonViewModel SelectSetButton
        {
            get => selectSetButton;
            set
            {
                if (Equals(selectSetButton, value))
                {
                    return;
                }
                selectSetButton = value;
                OnPropertyChanged(nameof(SelectSetButton));
            }
        }
        private ClickButtonViewModel selectSetButton;

        public ClickButtonViewModel SaveSetButton
        {
            get => saveSetButton;
            set
            {
                if (Equals(saveSetButton, value))
                {
                    return;
                }
                saveSetButton = value;
                OnPropertyChanged(nameof(SaveSetButton));
            }
        }
        private ClickButtonViewModel saveSetButton;

        public ClickButtonViewModel EditSetButton
        {
            get => editSetButton;
            set
            {
                if (Equals(editSetButton, value))
                {
                    return;
                }
                editSetButton = value;
                OnPropertyChanged(nameof(EditSetButton));
            }
        }
        private ClickButtonViewModel editSetButton;

        public SelectionButtonViewModel SelectMultipleMachinesButton
        {
            get => selectMultipleMachinesToggleButton;
            set
            {
                if (Equals(selectMultipleMachinesToggleButton, value))
                {
                    return;
                }
                selectMultipleMachinesToggleButton = value;
                OnPropertyChanged(nameof(SelectMultipleMachinesButton));
            }
        }
        private SelectionButtonViewModel selectMultipleMachinesToggleButton;

        /// <summary>
        /// Each file manager and the set manager gets its own Touch03 loader, saver and path
        /// service.
        /// </summary>
        private BasicRecipeFileManager mBasicRecipeFileManager =
            new BasicRecipeFileManager(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), new Touch03PathService());
        private AdvancedRecipeFileManger mAdvancedRecipeFileManager =
            new AdvancedRecipeFileManger(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), new Touch03PathService());
        private FreestyleRecipeFileManger mFreestyleRecipeFileManager =
            new FreestyleRecipeFileManger(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), new Touch03PathService());
        private SetManager mSetManager =
            new SetManager(new Touch03RecipeFileLoader(), new Touch03RecipeFileSaver(), new Touch03PathService());

        private Touch03MachineManager mMachineManager;

        private RecipeSelectionMenuViewModel mRecipeSelectionMenu;

        private SetSelectMenuViewModel mSetSelectMenu;

        private SetEditMenuViewModel mSetEditMenu;

        /// <summary>
        /// Recipes picked while no machine is selected, indexed by slot 0 to 3; RecipeSelected and
        /// EditSet fill it, and OpenSaveSetMenu passes it to the save set menu.
        /// </summary>
        private Touch03Recipe[] mChoosenRecipes = new Touch03Recipe[nRecipes];

        /// <summary>
        /// Slot chosen by the last SelectRecipe call; RecipeSelected reads it when the selection
        /// menu reports back, so it must be set before that menu opens.
        /// </summary>
        private int mRecipeNumber;

        public SetSaveMenuViewModel SaveSetMenu
        {
            get => saveSetMenu;
            set
            {
                if (Equals(saveSetMenu, value))
                {
                    return;
                }
                saveSetMenu = value;
                OnPropertyChanged(nameof(SaveSetMenu));
            }
        }
        private SetSaveMenuViewModel saveSetMenu;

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

        public string ErrorText
        {
            get => errorText;
            set
            {
                if (string.Equals(errorText, value, StringComparison.Ordinal))
                {
                    return;
                }
                errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }
        private string errorText;

        public MachineMenuViewModel(Touch03MachineManager machineManager, MachineListViewModel machineList, RecipeSelectionMenuViewModel recipeSelectionMenu,
            SetSelectMenuViewModel setSelectMenu, SetSaveMenuViewModel setSaveMenu, SetEditMenuViewModel setEditMenu)
        {
            mMachineManager = machineManager;

            MachineList = machineList;
            mRecipeSelectionMenu = recipeSelectionMenu;

            mSetSelectMenu = setSelectMenu;
            mSetEditMenu = setEditMenu;

            MachineList.SelectedMachinesChanged += SelectedMachinesChanged;

            // MachineRecipes is built from MachineList, so the list has to be assigned first.
            MachineRecipes = new MachineRecipesViewModel(MachineList);
            MachineRecipes.RecipeSelected += SelectRecipe;
            // Save set is enabled whenever recipes are shown and disabled when none are;
            // RecipeSelected and EditSet also set it directly.
            MachineRecipes.RecipesShown += () =>
            SaveSetButton.IsEnabled = true;
            MachineRecipes.NoRecipesShown += () =>
            SaveSetButton.IsEnabled = false;

            SelectSetButton = new ClickButtonViewModel("select set");
            SelectSetButton.Clicked += () => mSetSelectMenu.Open();
            // Stays disabled until SelectedMachinesChanged reports at least one selected machine.
            SelectSetButton.IsEnabled = false;

            SaveSetButton = new ClickButtonViewModel("save set");
            SaveSetButton.Clicked += OpenSaveSetMenu;

            EditSetButton = new ClickButtonViewModel("edit set");
            EditSetButton.Clicked += () => mSetEditMenu.Open();

            SelectMultipleMachinesButton = new SelectionButtonViewModel("select multiple machines", false);
            SelectMultipleMachinesButton.Clicked += SelectMultipleMachinesClicked;

            SaveSetMenu = setSaveMenu;

            // The recipe selection, set selection and set edit menus report back here; the async
            // lambdas let the Task-returning handlers attach to plain Action events.
            mRecipeSelectionMenu.Selected += async recipe => await RecipeSelected(recipe);
            mSetSelectMenu.Selected += async set => await SetSelected(set);
            mSetEditMenu.Selected += set => EditSet(set);
        }

        public override void
        Open()
        {
            IsOpen = true;
            MachineList.Open();
            MachineRecipes.Open();
            // The toggle is reset to unselected each time the menu opens.
            SelectMultipleMachinesButton.IsSelected = false;
        }

        public override void Close()
        {
            IsOpen = false;
            // Unlike Collapse and Hide, Close also shuts the set select and edit submenus.
            mSetSelectMenu.Close();
            mSetEditMenu.Close();
        }

        public override void Collapse()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Show and Hide change only IsOpen; SetSelected and EditSet call Show to bring the menu
        /// back after a submenu closes.
        /// </summary>
        public void Show()
        {
            IsOpen = true;
        }

        public void Hide()
        {
            IsOpen = false;
        }

        private void OpenSaveSetMenu()
        {
            try
            {
                // With a machine selected, the set is taken from that machine's recipes, and
                // GetSelectedMachine requires exactly one. With several selected it throws, and
                // the shown text reads "Unable to create set: Invalid machine selected".
                if (MachineList.IsMachineSelected)
                {
                    ToneMachineViewModel saveMachine = GetSelectedMachine();
                    SaveSetMenu.Open(saveMachine.Model.Recipes, MachineRecipes.SetName);
                }
                else
                {
                    // Without a selection the composed slots are passed; any slot never filled is
                    // still null in this array.
                    SaveSetMenu.Open(mChoosenRecipes, MachineRecipes.SetName);
                }
            }
            catch (Exception e)
            {
                ShowError("Unable to create set: " + e.Message);
            }
        }

        private void SelectedMachinesChanged(ToneMachineViewModel[] selectedMachines)
        {
            // Any non-empty selection enables set selection; an empty one disables it.
            if (selectedMachines.Length >= 1)
            {
                SelectSetButton.IsEnabled = true;
            }
            else
            {
                SelectSetButton.IsEnabled = false;
            }
        }

        private void SelectMultipleMachinesClicked(SelectionButtonViewModel button)
        {
            // The button's IsSelected state after the click decides whether the list allows
            // several selected machines.
            if (button.IsSelected)
            {
                MachineList.EnableMultipleSelection();
            }
            else
            {
                MachineList.DisableMultipleSelection();
            }
        }

        private void SelectRecipe(int recipeNumber)
        {
            // Only records the slot; the recipe arrives later through the selection menu's
            // Selected event and RecipeSelected.
            mRecipeNumber = recipeNumber;
            mRecipeSelectionMenu.Open();
        }

        private async Task SetSelected(SetListItemViewModel set)
        {
            // The set is loaded once and then sent to each selected machine in turn.
            ToneRecipe[] recipes = mSetManager.LoadSet(set.CategoryName, set.SetName);

            foreach (ToneMachineViewModel selectedMachine in MachineList.GetSelectedMachines())
            {
                for (int i = 0; i < recipes.Length; i++)
                {
                    // Each recipe is numbered by its position in the set, so the recipe at index 2
                    // goes to slot 2 on the machine.
                    recipes[i].Number = i;
                    await mMachineManager.SendRecipeAsync(selectedMachine.Model.SerialNumber, (Touch03Recipe)recipes[i]);
                    MachineList.UpdateSelectedMachines(recipes[i], set.SetName);
                }
                // After all of its recipes are sent, each machine also receives a SetParameter
                // carrying the set name.
                await mMachineManager.SendAsync(selectedMachine.Model.SerialNumber, new SetParameter(set.SetName));
            }

            mSetSelectMenu.Close();
            Show();
        }

        private void EditSet(SetListItemViewModel set)
        {
            // Clearing the selection makes later recipe choices go into mChoosenRecipes instead of
            // being sent to a machine.
            MachineList.UnselectAll();
            ToneRecipe[] recipes =
                mSetManager.LoadSet(set.CategoryName, set.SetName);
            // Copies only the first nRecipes recipes; the loaded set must hold at least four, or
            // indexing recipes throws.
            for (int i = 0; i < nRecipes; i++)
            {
                mChoosenRecipes[i] = (Touch03Recipe)recipes[i];
                MachineRecipes.ShowRecipe(i, mChoosenRecipes[i]);
            }
            // OpenSaveSetMenu passes this name to the save menu, so saving the edited set starts
            // from its old name.
            MachineRecipes.SetName = set.SetName;
            SaveSetButton.IsEnabled = true;
            mSetEditMenu.Close();
            Show();
        }

        private async Task RecipeSelected(ToneRecipeInfo recipeInfo)
        {
            Touch03Recipe recipe = LoadRecipeFromDatabase(recipeInfo);
            // The database recipe is renumbered to the slot chosen in SelectRecipe.
            recipe.Number = mRecipeNumber;
            if (MachineList.IsMachineSelected)
            {
                await SendNewSelectedRecipeAsync(recipe);
            }
            else
            {
                MachineRecipes.ShowRecipe(mRecipeNumber, recipe);
                mChoosenRecipes[mRecipeNumber] = recipe;
                // Save set is enabled only once IsSetComplete reports all slots filled.
                SaveSetButton.IsEnabled = MachineRecipes.IsSetComplete();
            }
        }

        private async Task SendNewSelectedRecipeAsync(Touch03Recipe recipe)
        {
            foreach (ToneMachineViewModel selectedMachine in MachineList.GetSelectedMachines())
            {
                await mMachineManager.SendRecipeAsync(selectedMachine.Model.SerialNumber, recipe);
                // Each machine then gets a SetParameter with an empty name, and the list is
                // updated with an empty set name too, unlike SetSelected, which passes the set's
                // name.
                await mMachineManager.SendAsync(selectedMachine.Model.SerialNumber, new SetParameter(""));
            }
            MachineList.UpdateSelectedMachines(recipe, "");
        }

        private Touch03Recipe LoadRecipeFromDatabase(ToneRecipeInfo recipeInfo)
        {
            // The seven basic coffee and tea types go to the basic manager, coffeeAdvanced and
            // teaAdvanced go to the advanced manager, and every other type falls through to the
            // freestyle manager.
            if (recipeInfo.RecipeType == RecipeTypes.coffeeMildBasic ||
                recipeInfo.RecipeType == RecipeTypes.coffeeMediumBasic ||
                recipeInfo.RecipeType == RecipeTypes.coffeeBoldBasic ||
                recipeInfo.RecipeType == RecipeTypes.coffeeXtraBoldBasic ||
                recipeInfo.RecipeType == RecipeTypes.teaMildBasic ||
                recipeInfo.RecipeType == RecipeTypes.teaMediumBasic ||
                recipeInfo.RecipeType == RecipeTypes.teaBoldBasic)
            {
                return (Touch03Recipe)mBasicRecipeFileManager.LoadRecipe(recipeInfo);
            }
            else if (recipeInfo.RecipeType == RecipeTypes.coffeeAdvanced ||
                recipeInfo.RecipeType == RecipeTypes.teaAdvanced)
            {
                return (Touch03Recipe)mAdvancedRecipeFileManager.LoadRecipe(recipeInfo);
            }
            else
            {
                return (Touch03Recipe)mFreestyleRecipeFileManager.LoadRecipe(recipeInfo);
            }
        }

        private ToneMachineViewModel GetSelectedMachine()
        {
            ToneMachineViewModel[] selectedMachines = MachineList.GetSelectedMachines();

            // Exactly one machine must be selected; zero or several throw, and OpenSaveSetMenu
            // catches that.
            if (selectedMachines.Length == 1)
            {
                return selectedMachines[0];
            }
            else
            {
                throw new Exception("Invalid machine selected");
            }
        }

        private void ShowError(string errorMessage)
        {
            // Sets only the text; callers pass the full message.
            ErrorText = errorMessage;
        }
    }
}
