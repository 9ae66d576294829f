/*
 * Tracks which machine view models are selected, keyed by their model's MachineIdentifier, and
 * raises SelectionChanged whenever the set changes. Add always raises the event. Both Remove
 * overloads and RemoveAll raise it only when something was actually removed.
 */
using Tone.UI.MAUI.ViewModels;

namespace Tone.UI.MAUI.Services
{
    public class ToneMachineSelectionManager
    {
        private Dictionary<string, ToneMachineViewModel> mSelectedMachines;
        /// <summary>
        /// Starts with an empty handler, so Invoke never meets a null delegate.
        /// </summary>
        public event Action SelectionChanged = () => { };
        /// <summary>
        /// Returns a new array on each read; later changes to the selection do not alter an array
        /// already returned.
        /// </summary>
        public ToneMachineViewModel[] SelectedMachines => mSelectedMachines.Values.ToArray();

        public ToneMachineSelectionManager()
        {
            mSelectedMachines = new Dictionary<string, ToneMachineViewModel>();
        }

        public void Add(ToneMachineViewModel machine)
        {
            // A machine whose identifier is already present replaces the stored entry, so the
            // count stays the same, yet the event still fires.
            mSelectedMachines[machine.Model.MachineIdentifier] = machine;
            SelectionChanged.Invoke();
        }

        public bool Exists(ToneMachineViewModel machine)
        {
            if (mSelectedMachines.ContainsKey(machine.Model.MachineIdentifier))
            {
                return true;
            }

            return false;
        }

        public void Remove(ToneMachineViewModel machine)
        {
            if (mSelectedMachines.ContainsKey(machine.Model.MachineIdentifier))
            {
                mSelectedMachines.Remove(machine.Model.MachineIdentifier);
                SelectionChanged.Invoke();
            }
        }

        public void Remove(string key)
        {            
            if (mSelectedMachines.ContainsKey(key))
            {                
                mSelectedMachines.Remove(key);
                SelectionChanged.Invoke();
            }
        }

        public void RemoveAll()
        {
            if(mSelectedMachines.Count > 0)
            {
                // Clears IsSelected on every stored machine before emptying the dictionary. Both
                // Remove overloads leave IsSelected as it is.
                foreach (var machine in mSelectedMachines)
                {
                    machine.Value.IsSelected = false;
                }
                mSelectedMachines.Clear();
                SelectionChanged.Invoke();                
            }
        }
    }
}
