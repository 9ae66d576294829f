/*
 * Runs a small state machine for a waste button. A click arms it, a selection makes it ready and a
 * further click confirms; unselecting, or a second click before any selection, disarms it.
 * ClickCommand feeds clicks into Process, while callers pass the other events to Process directly,
 * and any event with no case for the current state is ignored.
 */
using System;

namespace Tone.UI.MAUI
{
    public class WasteButtonViewModel : BaseViewModel
    {
        public event Action Activated = () => { };
        public event Action Deactivated = () => { };
        public event Action Confirmed = () => { };

        /// <summary>
        /// Process reads and changes this; the public setter changes it without raising any of the
        /// three events.
        /// </summary>
        private WasteButtonStates state;
        public WasteButtonStates State
        {
            get => state;
            set
            {
                if (state == value)
                {
                    return;
                }

                state = value;
                OnPropertyChanged();
            }
        }

        public virtual Microsoft.Maui.Controls.Command ClickCommand { get; } = null;

        public WasteButtonViewModel()
        {
            ClickCommand = new Microsoft.Maui.Controls.Command(() => Process(WasteButtonEvents.clicked));
        }

        public void Process(WasteButtonEvents e)
        {
            switch (State)
            {
                case WasteButtonStates.idle:
                    switch (e)
                    {
                        case WasteButtonEvents.clicked:
                            // Activated and Deactivated are raised before State changes, so
                            // handlers still read the previous state.
                            Activated();
                            State = WasteButtonStates.active;
                            break;
                    }
                    break;

                case WasteButtonStates.active:
                    switch (e)
                    {
                        case WasteButtonEvents.clicked:
                        case WasteButtonEvents.unselected:
                            Deactivated();
                            State = WasteButtonStates.idle;
                            break;
                        case WasteButtonEvents.selected:
                            State = WasteButtonStates.ready;
                            break;
                    }
                    break;

                case WasteButtonStates.ready:
                    switch (e)
                    {
                        case WasteButtonEvents.clicked:
                            // State stays ready, so each further click raises Confirmed again
                            // until done or unselected returns it to idle.
                            Confirmed();
                            break;
                        case WasteButtonEvents.done:
                            // Done returns to idle without raising Deactivated.
                            State = WasteButtonStates.idle;
                            break;
                        case WasteButtonEvents.unselected:
                            Deactivated();
                            State = WasteButtonStates.idle;
                            break;
                    }
                    break;
            }
        }
    }
}
