/*
 * Builds the application's top-level state and switches between five tabs. The constructor passes
 * one shared machine watcher to three connection managers, wraps each in a machine manager, and
 * hands those managers to the machine tab view models. The service tab receives two of the
 * managers plus the machine lists of the Touch 03 and Touch 04 tabs. Each tab button's Clicked
 * event goes to TabSelected, which marks that button selected and opens the tab whose key in mTabs
 * equals the button's Content, closing the others. SetupTabList rebuilds those keys at start and
 * on each language change, so the localized labels keep matching.
 */
using System;
using System.Collections.Generic;
using Tone.Machine.New;
using Tone.UI.MAUI.Services.Settings;

namespace Tone.UI.MAUI
{
    internal class ApplicationViewModel : BaseViewModel, ILanguageSettingObserver
    {
        /// <summary>
        /// Maps a tab label to its view model. Keys must equal the Content of the matching tab
        /// button, because TabSelected finds the tab to open by comparing the two. A button whose
        /// Content matches no key leaves every tab closed.
        /// </summary>
        private Dictionary<string, MenuViewModel> mTabs = new Dictionary<string, MenuViewModel>();
        private List<SelectionButtonViewModel> mTabButtons;
        /// <summary>
        /// The button currently shown as selected; TabSelected clears its flag before moving to a
        /// new one.
        /// </summary>
        private SelectionButtonViewModel mSelectedTabButton;

        private ToneMachineWatcher mToneMachineWatcher;
        private Touch03MachineConnectionManager mTouch03ConnectionManager;
        private Touch04MachineConnectionManager mTouch04ConnectionManager;
        private TouchEMachineConnectionManager mTouchEConnectionManager;

        private Touch03MachineManager mTouch03MachineManager;
        private Touch04MachineManager mTouch04MachineManager;
        private TouchEMachineManager mTouchEMachineManager;

        /// <summary>
        /// This instance is passed to SettingsViewModel, and this class registers with it as an
        /// observer at the end of the constructor.
        /// </summary>
        LanguageManager mLanguageManager = new LanguageManager();

        private SelectionButtonViewModel touch03TabButton;
        /// <summary>
        /// Each tab button property stores its value and raises PropertyChanged only when the new
        /// button differs by object.Equals.
        /// </summary>
        public SelectionButtonViewModel Touch03TabButton
        {
            get
            {
                return touch03TabButton;
            }
            set
            {
                if (object.Equals(touch03TabButton, value))
                {
                    return;
                }
                touch03TabButton = value;
                OnPropertyChanged();
            }
        }

        private SelectionButtonViewModel touch04TabButton;
        public SelectionButtonViewModel Touch04TabButton
        {
            get
            {
                return touch04TabButton;
            }
            set
            {
                if (object.Equals(touch04TabButton, value))
                {
                    return;
                }
                touch04TabButton = value;
                OnPropertyChanged();
            }
        }

        private SelectionButtonViewModel touchETabButton;
        public SelectionButtonViewModel TouchETabButton
        {
            get
            {
                return touchETabButton;
            }
            set
            {
                if (object.Equals(touchETabButton, value))
                {
                    return;
                }
                touchETabButton = value;
                OnPropertyChanged();
            }
        }

        private SelectionButtonViewModel serviceTabButton;
        public SelectionButtonViewModel ServiceTabButton
        {
            get
            {
                return serviceTabButton;
            }
            set
            {
                if (object.Equals(serviceTabButton, value))
                {
                    return;
                }
                serviceTabButton = value;
                OnPropertyChanged();
            }
        }

        private SelectionButtonViewModel settingsTabButton;
        public SelectionButtonViewModel SettingsTabButton
        {
            get
            {
                return settingsTabButton;
            }
            set
            {
                if (object.Equals(settingsTabButton, value))
                {
                    return;
                }
                settingsTabButton = value;
                OnPropertyChanged();
            }
        }


        public Touch03ViewModel Touch03ViewModel { get; }
        public Touch04.Touch04ViewModel Touch04ViewModel { get; }
        public ViewModels.TouchE.TouchEViewModel TouchEViewModel { get; }
        public ViewModels.Service.ServiceViewModel ServiceViewModel { get; }
        public SettingsViewModel SettingsViewModel { get; }


        public ApplicationViewModel()
        {
            mToneMachineWatcher = new ToneMachineWatcher();
            mTouch03ConnectionManager = new Touch03MachineConnectionManager(mToneMachineWatcher);
            mTouch04ConnectionManager = new Touch04MachineConnectionManager(mToneMachineWatcher);
            mTouchEConnectionManager = new TouchEMachineConnectionManager(mToneMachineWatcher);

            mTouch03MachineManager = new Touch03MachineManager(mTouch03ConnectionManager);
            mTouch04MachineManager = new Touch04MachineManager(mTouch04ConnectionManager);
            mTouchEMachineManager = new TouchEMachineManager(mTouchEConnectionManager);

            // The second argument marks Touch 03 as the initially selected tab, matching the Open
            // call and the mSelectedTabButton assignment below.
            Touch03TabButton = new SelectionButtonViewModel("Touch 03", true);
            Touch04TabButton = new SelectionButtonViewModel("Touch 04");
            TouchETabButton = new SelectionButtonViewModel("Touch E");
            ServiceTabButton = new SelectionButtonViewModel("Service");
            SettingsTabButton = new SelectionButtonViewModel("Settings");

            mTabButtons = new List<SelectionButtonViewModel>() { Touch03TabButton, Touch04TabButton, TouchETabButton, ServiceTabButton, SettingsTabButton };

            foreach (var button in mTabButtons)
            {
                button.Clicked += TabSelected;
            }

            Touch03ViewModel = new Touch03ViewModel(mTouch03MachineManager);
            Touch04ViewModel = new Touch04.Touch04ViewModel(mTouch04MachineManager);
            TouchEViewModel = new ViewModels.TouchE.TouchEViewModel(mTouchEMachineManager);

            // Must run after the Touch 03 and Touch 04 view models exist, because it reads their
            // machine lists.
            ServiceViewModel = new ViewModels.Service.ServiceViewModel(mTouch03MachineManager,
                Touch03ViewModel.MachineMenu.MachineList,
                mTouch04MachineManager,
                Touch04ViewModel.MachineMenu.MachineList);

            SettingsViewModel = new SettingsViewModel(mLanguageManager);

            // Needs both the tab view models and the Service and Settings buttons to exist, since
            // it fills mTabs with the former and sets the labels of the latter.
            SetupTabList();

            Touch03ViewModel.Open();

            // Without this, the first tab click would not clear the selected flag on the Touch 03
            // button, leaving two buttons marked as selected.
            mSelectedTabButton = mTabButtons[0];

            // Started only after every manager and view model built on the watcher exists.
            mToneMachineWatcher.Start(1000);
            mLanguageManager.RegisterObserver(this);

        }

        public void LanguageChanged()
        {
            SetupTabList();
        }

        private void TabSelected(SelectionButtonViewModel tabButton)
        {
            // Clicking the already selected button skips the deselect, so it stays selected and
            // its tab's Open runs again.
            if (mSelectedTabButton != null && !object.ReferenceEquals(mSelectedTabButton, tabButton))
                mSelectedTabButton.IsSelected = false;

            mSelectedTabButton = tabButton;
            mSelectedTabButton.IsSelected = true;

            // Example: clicking the Touch 04 button calls Open on mTabs["Touch 04"] and Close on
            // the other four tabs.
            foreach (var tab in mTabs)
            {
                if (tab.Key == tabButton.Content)
                {
                    tab.Value.Open();
                }
                else
                {
                    tab.Value.Close();
                }
            }
        }

        /// <summary>
        /// The Service and Settings labels are looked up through LanguageResourceManager, and the
        /// same lookups become their dictionary keys, while the machine tabs use fixed labels.
        /// Clearing first drops the keys of the previous language, which would otherwise stay as
        /// stale entries.
        /// </summary>
        private void SetupTabList()
        {
            ServiceTabButton.Content = LanguageResourceManager.Instance["Service"].ToString();
            SettingsTabButton.Content = LanguageResourceManager.Instance["SettingsTabName"].ToString();

            mTabs.Clear();
            mTabs["Touch 03"] = Touch03ViewModel;
            mTabs["Touch 04"] = Touch04ViewModel;
            mTabs["Touch E"] = TouchEViewModel;
            mTabs[LanguageResourceManager.Instance["Service"].ToString()] = ServiceViewModel;
            mTabs[LanguageResourceManager.Instance["SettingsTabName"].ToString()] = SettingsViewModel;

        }
    }
}
