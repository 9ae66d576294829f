/*
 * Mirrors a machine manager's machine list as bindable view models and tracks the selected
 * machines through a ToneMachineSelectionManager. Added and removed events rebuild the whole list
 * on the main thread through the dispatcher. Each rebuilt view model is preselected when the
 * selection manager still holds it, so the selection survives rebuilds. Clicks route through
 * MachineClicked: single-selection mode clears other selections first, while multiple-selection
 * mode only adds. SelectedMachinesChanged is raised whenever the selection manager reports a
 * change, and again after a refresh or recipe update while at least one machine is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Tone.Machine.New;
using Tone.Recipe.Models;
using Tone.UI.MAUI.ViewModels.Bases;
using Tone.UI.MAUI.Services;

namespace Tone.UI.MAUI.ViewModels.Bases.Machine
{
    public class MachineListViewModel : BaseViewModel
    {
        #region Events
        /// <summary>
        /// Receives the selection manager's current array. It starts with an empty handler, so
        /// raising it needs no null check.
        /// </summary>
        public event Action<ToneMachineViewModel[]> SelectedMachinesChanged = (ToneMachineViewModel[] selectedMachines) => { };
        #endregion
        #region Fields
        Tone.Machine.New.ToneMachineManagerBase mMachineManager;
        /// <summary>
        /// False by default, so clicks replace the selection until EnableMultipleSelection is
        /// called.
        /// </summary>
        private bool mIsMultipleSelction;
        private ToneMachineSelectionManager mMachineSelectionManager;
        #endregion
        #region Properties
        private ObservableCollection<ToneMachineViewModel> _Machines = new ObservableCollection<ToneMachineViewModel>();
        public ObservableCollection<ToneMachineViewModel> Machines
        {
            get { return _Machines; }
            set
            {
                if (object.Equals(Machines, value)) return;
                _Machines = value;
                OnPropertyChanged(nameof(Machines));
            }
        }

        /// <summary>
        /// Reads the selection manager's array on every access. There is no stored flag, so no
        /// PropertyChanged is raised for it here.
        /// </summary>
        public bool IsMachineSelected
        {
            get { return mMachineSelectionManager.SelectedMachines.Length != 0; }
        }
        #endregion
        #region Constructor
        /// <summary>
        ///  Allows the user to select a machine. Creates a list of ToneMachineViewModels. Each of these
        /// represents a machine that it found on the network.
        /// </summary>
        public MachineListViewModel(ToneMachineManagerBase machineManager)
        {
            mMachineManager = machineManager;
            mMachineManager.MachineAdded += AddMachine;
            mMachineManager.MachineRefreshed += RefreshMachine;
            mMachineManager.MachineRemoved += RemoveMachine;
            mMachineSelectionManager = new ToneMachineSelectionManager();
            // Forwards every selection change, including changes to an empty selection, unlike
            // SelectedMachinesChanges.
            mMachineSelectionManager.SelectionChanged += () => SelectedMachinesChanged(mMachineSelectionManager.SelectedMachines);
            AddTestMachines();
        }
        #endregion
        #region Functions
        /// <summary>
        /// Clears the selection manager and each view model's flag, so reopening starts with
        /// nothing selected.
        /// </summary>
        public void Open()
        {
            mMachineSelectionManager.RemoveAll();
            foreach (var machine in Machines)
            {
                machine.IsSelected = false;
            }
        }
        public void EnableMultipleSelection()
        {
            mIsMultipleSelction = true;
        }
        /// <summary>
        /// Switching back to single selection drops the whole selection, because several machines
        /// may have been selected.
        /// </summary>
        public void DisableMultipleSelection()
        {
            mIsMultipleSelction = false;
            mMachineSelectionManager.RemoveAll();
        }
        public ToneMachineViewModel[] GetSelectedMachines()
        {
            return mMachineSelectionManager.SelectedMachines;
        }
        public void UnselectAll()
        {
            mMachineSelectionManager.RemoveAll();
        }
        /// <summary>
        /// For example, a recipe with Number 3 replaces slot 3 in Recipes on each selected
        /// machine's model, and setName replaces the set name. Listeners are notified only when at
        /// least one machine is selected.
        /// </summary>
        public void UpdateSelectedMachines(ToneRecipe recipe, string setName)
        {
            foreach (var machine in mMachineSelectionManager.SelectedMachines)
            {
                machine.Model.Recipes[recipe.Number] = recipe;
                machine.Model.SetName = setName;
            }
            SelectedMachinesChanges();
        }
        private void AddMachine(ToneMachineModel model)
        {
            // Ignores the given model and rebuilds the whole list from the manager on the main
            // thread.
            Application.Current.Dispatcher.Dispatch(AddMachineOnMain);
            void AddMachineOnMain()
            {
                UpdateMachines();
            }
        }
        private void RefreshMachine(ToneMachineModel model)
        {
            foreach (var machineControl in Machines)
            {
                // Matching is by MachineIdentifier, and the model is swapped on the existing view
                // model at once. Only the notification is dispatched to the main thread.
                if (machineControl.Model.MachineIdentifier == model.MachineIdentifier)
                {
                    machineControl.Model = model;
                }
            }
            Application.Current.Dispatcher.Dispatch(RefreshMachineOnMain);
            void RefreshMachineOnMain()
            {
                SelectedMachinesChanges();
            }
        }

        private void RemoveMachine(string machineIdentifier)
        {
            Application.Current.Dispatcher.Dispatch(RemoveMachineOnMain);
            void RemoveMachineOnMain()
            {
                UpdateMachines();
            }
            // This runs right away, while the list rebuild is queued, so the removed machine
            // leaves the selection before the list is rebuilt.
            mMachineSelectionManager.Remove(machineIdentifier);
        }
        private void UpdateMachines()
        {
            // The setter raises PropertyChanged for the new collection. Exists decides which new
            // view models start selected.
            Machines = new ObservableCollection<ToneMachineViewModel>();
            foreach (var machine in mMachineManager.Machines)
            {
                ToneMachineViewModel toneMachine = new ToneMachineViewModel(machine);
                toneMachine.Clicked += (ToneMachineViewModel toneMachine) => MachineClicked(toneMachine);
                if (mMachineSelectionManager.Exists(toneMachine))
                {
                    toneMachine.IsSelected = true;
                }
                Machines.Add(toneMachine);
            }
        }
        /// <summary>
        /// Skipped when nothing is selected, so an empty selection is reported only through the
        /// selection manager's own event.
        /// </summary>
        private void SelectedMachinesChanges()
        {
            if (mMachineSelectionManager.SelectedMachines.Length != 0)
            {
                SelectedMachinesChanged(mMachineSelectionManager.SelectedMachines);
            }
        }
        private void MachineClicked(ToneMachineViewModel machine)
        { 
            // Branches on the view model's IsSelected when its Clicked event arrives.
            if (machine.IsSelected)
            {
                MachineSelected(machine);
                return;
            }
            MachineUnSelected(machine);
        }
        private void MachineSelected(ToneMachineViewModel machine)
        {
            if (mIsMultipleSelction)
            {
                mMachineSelectionManager.Add(machine);
                return;
            }
            // In single-selection mode every other machine is cleared before the clicked one is
            // added and marked selected.
            mMachineSelectionManager.RemoveAll();
            foreach (var control in Machines)
            {
                control.IsSelected = false;
            }
            mMachineSelectionManager.Add(machine);
            machine.IsSelected = true;
        }
        private void MachineUnSelected(ToneMachineViewModel machine)
        {
            mMachineSelectionManager.Remove(machine);
        }

        #region Testing
        private void AddTestMachines()
        {
        }
        #endregion
        #endregion
    }
}
