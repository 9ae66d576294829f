/*
 * Root view model for the Touch04 screen. Setup builds one loader, saver and path service, then
 * the file managers, creators and value managers that share them. The constructor builds the four
 * recipe menus, keyed by name in mMenus. It also builds the recipe-selection and set menus and the
 * machine menu, which receives them, and opens the machine menu. The navigation bar's select and
 * unselect events open one recipe menu while closing the machine menu, or close it and show the
 * machine menu again. Open resets everything and refreshes the localized button labels and their
 * dictionary keys.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Tone.Machine.New;
using Tone.Recipe.Creation.Advanced.Touch04;
using Tone.Recipe.Creation.Basic.Touch04;
using Tone.Recipe.Creation.Freestyle.Touch04;
using Tone.Recipe.Creation.Water.Touch04;
using Tone.Recipe.Database;
using Tone.Recipe.Database.Advanced;
using Tone.Recipe.Database.Basic;
using Tone.Recipe.Database.Bases.Touch04;
using Tone.Recipe.Database.Freestyle;
using Tone.Recipe.Database.Set;
using Tone.Recipe.Database.Water;
using Tone.Recipe.Services;
using Tone.Recipe.Values.Touch04;
using Tone.UI.MAUI.Services.Settings;
using Tone.UI.MAUI.ViewModels.Bases;
using Tone.UI.MAUI.ViewModels.Bases.Machine;
using Tone.UI.MAUI.ViewModels.Bases.RecipeSelection;

namespace Tone.UI.MAUI.Touch04;

public class Touch04ViewModel : MenuViewModel
{
    #region Fields

    private Touch04RecipeFileLoader mTouch04RecipeFileLoader;
    private Touch04RecipeFileSaver mTouch04RecipeFileSaver;
        
    private Touch04PathService mPathService;
        
    private BasicRecipeFileManager mBasicRecipeFileManager;
    private AdvancedRecipeFileManger mAdvancedRecipeFileManager;
    private FreestyleRecipeFileManger mFreestyleRecipeFileManager;
    private WaterRecipeFileManger mWaterRecipeFileManager;
    private SetManager mSetManager;
        
    private BasicRecipeCreator mBasicRecipeCreator;
    private AdvancedRecipeCreator mAdvancedRecipeCreator;
    private FreestyleRecipeCreator mFreestyleRecipeCreator;
    private WaterRecipeCreator mWaterRecipeCreator;
        
    private BasicRecipeValueManager mBasicRecipeValueManager;
    private AdvancedRecipeValueManager mAdvancedRecipeValueManager;
    private FreestyleRecipeValueManager mFreestyleRecipeValueManager;
    
    /// <summary>
    /// This starts with the fixed names "proven", "advanced", "freestyle" and "water".
    /// UpdateLanguage adds the localized labels as extra keys for the same menus.
    /// </summary>
    private Dictionary<string, MenuViewModel> _mMenus = new();
    private MenuNavigationViewModel _menuNavigation;
    private MachineMenuViewModel _machineMenu;
    private BasicMenuViewModel _basicMenu;
    private AdvancedMenuViewModel _advancedMenu;
    private FreestyleMenuViewModel _freestyleMenu;
    private WaterMenuViewModel _waterMenu;
    private RecipeSelectionMenuViewModel _recipeSelectionMenu;
    private SetSelectMenuViewModel _setSelectMenu;
    private SetEditMenuViewModel _setEditMenu;

    private Dictionary<string, MenuViewModel> mMenus   
    {    
        get => _mMenus;   
        set  
        {   
            if (Equals(mMenus, value))    
                return; 

            _mMenus = value;   
            OnPropertyChanged();
        }  
    }
    
    public MenuNavigationViewModel MenuNavigation
    {
        get => _menuNavigation;
        set
        {
            if (Equals(_menuNavigation, value))
                return;

            _menuNavigation = value;
            OnPropertyChanged();
        }
    }

    public MachineMenuViewModel MachineMenu
    {
        get => _machineMenu;
        set
        {
            if (Equals(_machineMenu, value))
                return;

            _machineMenu = value;
            OnPropertyChanged();
        }
    }

    public BasicMenuViewModel BasicMenu
    {
        get => _basicMenu;
        set
        {
            if (Equals(_basicMenu, value))
                return;

            _basicMenu = value;
            OnPropertyChanged();
        }
    }

    public AdvancedMenuViewModel AdvancedMenu
    {
        get => _advancedMenu;
        set
        {
            if (Equals(_advancedMenu, value))
                return;

            _advancedMenu = value;
            OnPropertyChanged();
        }
    }

    public FreestyleMenuViewModel FreestyleMenu
    {
        get => _freestyleMenu;
        set
        {
            if (Equals(_freestyleMenu, value))
                return;

            _freestyleMenu = value;
            OnPropertyChanged();
        }
    }

    public WaterMenuViewModel WaterMenu
    {
        get => _waterMenu;
        set
        {
            if (Equals(_waterMenu, value))
                return;

            _waterMenu = value;
            OnPropertyChanged();
        }
    }

    public RecipeSelectionMenuViewModel RecipeSelectionMenu
    {
        get => _recipeSelectionMenu;
        set
        {
            if (Equals(_recipeSelectionMenu, value))
                return;

            _recipeSelectionMenu = value;
            OnPropertyChanged();
        }
    }

    public SetSelectMenuViewModel SetSelectMenu
    {
        get => _setSelectMenu;
        set
        {
            if (Equals(_setSelectMenu, value))
                return;

            _setSelectMenu = value;
            OnPropertyChanged();
        }
    }

    public SetEditMenuViewModel SetEditMenu
    {
        get => _setEditMenu;
        set
        {
            if (Equals(_setEditMenu, value))
                return;

            _setEditMenu = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Constructor
    /// </summary>
    public Touch04ViewModel(Touch04MachineManager machineManager)
    {
        // Setup
        Setup();

        // Create recipe categories
        var recipes = new ObservableCollection<ToneRecipeViewModel>[RecipeCategoryProvider.BasicRecipeCategories.Length];
        // The same array of collections goes to both BasicMenu and RecipeSelectionMenu, so the
        // proven lists they show are shared objects.
        for (var i = 0; i < recipes.Length; i++)
        {
            recipes[i] = new ObservableCollection<ToneRecipeViewModel>();
        }
        
        // Machine list view model
        var machineListViewModel = new MachineListViewModel(machineManager);
        
        
        // Basic Recipe
        BasicMenu = new BasicMenuViewModel(recipes, mBasicRecipeFileManager,
            mBasicRecipeCreator, mBasicRecipeValueManager);
        // These keys match the names given to MenuNavigation below; MenuButtonSelected ignores any
        // name that is not a key.
        mMenus["proven"] = BasicMenu;

        // Advanced Recipe
        AdvancedMenu = new AdvancedMenuViewModel(mAdvancedRecipeFileManager, mAdvancedRecipeCreator,
            mAdvancedRecipeValueManager, mPathService);
        mMenus["advanced"] = AdvancedMenu;
        
        // Freestyle Recipe
        FreestyleMenu = new FreestyleMenuViewModel(mFreestyleRecipeFileManager, mFreestyleRecipeCreator,
            mFreestyleRecipeValueManager, mPathService);
        mMenus["freestyle"] = FreestyleMenu;
        
        // Water Recipe
        WaterMenu = new WaterMenuViewModel(mWaterRecipeFileManager, mWaterRecipeCreator,
            mAdvancedRecipeValueManager, mPathService);
        // WaterMenu receives the advanced value manager, because no separate value manager for
        // water is created in Setup.
        mMenus["water"] = WaterMenu;

        // Menu Navigation
        MenuNavigation = new MenuNavigationViewModel("proven","advanced", "freestyle", "water");
        // The lambdas read mMenus and MachineMenu only when a button event fires, after
        // construction has finished.
        MenuNavigation.MenuSelected += menu => MenuButtonSelected(menu);
        MenuNavigation.MenuUnselected += menu => MenuButtonUnselected(menu);
        
        #region Navigation Menus
        
        RecipeSelectionMenu = new RecipeSelectionMenuViewModel(
            recipes,
            mAdvancedRecipeFileManager, mFreestyleRecipeFileManager, mWaterRecipeFileManager, mPathService
            );
        // While a recipe is being picked, the navigation bar and the machine menu are hidden;
        // closing the picker brings both back.
        RecipeSelectionMenu.Opened += HideTouch03View;
        RecipeSelectionMenu.Closed += ShowTouch03View;
        
        SetSelectMenu = new SetSelectMenuViewModel(mSetManager, mPathService);
        // MachineMenu is read when Opened fires, not now. It is assigned further down, so raising
        // Opened before then would hit null.
        SetSelectMenu.Opened += () => MachineMenu.Hide();

        // This save menu is kept only in a local variable; it is reached through MachineMenu
        // alone.
        var setSaveMenu = new SetSaveMenuViewModel(mSetManager, mPathService);
        
        SetEditMenu = new SetEditMenuViewModel(mSetManager, mPathService);
        SetEditMenu.Opened += () => MachineMenu.Hide();

        #endregion
        
        // Machine Menu
        MachineMenu = new MachineMenuViewModel(machineManager,
            mBasicRecipeFileManager, mAdvancedRecipeFileManager, mFreestyleRecipeFileManager, mWaterRecipeFileManager,
            mSetManager, machineListViewModel, RecipeSelectionMenu, SetSelectMenu, setSaveMenu, SetEditMenu);
        // The machine menu is opened last, once every menu it was given exists.
        MachineMenu.Open();
    }

    #endregion

    #region Base Overrides

    /// <summary>
    /// All recipe menus are closed before the labels are refreshed. After an earlier Open, a menu
    /// registered under both a name and a label is closed once per key.
    /// </summary>
    public override void Open()
    {
        IsOpen = true;
        foreach (var menu in mMenus)
        {
            menu.Value.Close();
        }
        
        UpdateLanguage();
        // Unselecting every button leaves no recipe menu chosen, matching the menus just closed
        // and the machine menu shown next.
        MenuNavigation.UnselectAll();
        MachineMenu.Show();
        RecipeSelectionMenu.Close();
        SetSelectMenu.Close();
        SetEditMenu.Close();
    }

    /// <summary>
    /// Close and Collapse only clear IsOpen; the child menus are left as they are.
    /// </summary>
    public override void Close()
    {
        IsOpen = false;
    }

    public override void Collapse()
    {
        IsOpen = false;
    }

    #endregion
    
    #region Helper Functions

    /// <summary>
    /// setup
    /// </summary>
    private void Setup()
    {
        // One loader, saver and path service are shared by every file manager and the set manager
        // built below.
        mTouch04RecipeFileLoader = new Touch04RecipeFileLoader();
        mTouch04RecipeFileSaver = new Touch04RecipeFileSaver();
        mPathService = new Touch04PathService();
        
        // This must run before the constructor builds the menus, which are given these fields.
        mBasicRecipeFileManager = new BasicRecipeFileManager(mTouch04RecipeFileLoader, mTouch04RecipeFileSaver, mPathService);
        mAdvancedRecipeFileManager = new AdvancedRecipeFileManger(mTouch04RecipeFileLoader, mTouch04RecipeFileSaver, mPathService);
        mFreestyleRecipeFileManager = new FreestyleRecipeFileManger(mTouch04RecipeFileLoader, mTouch04RecipeFileSaver, mPathService);
        mWaterRecipeFileManager = new WaterRecipeFileManger(mTouch04RecipeFileLoader, mTouch04RecipeFileSaver, mPathService);
        mSetManager = new SetManager(mTouch04RecipeFileLoader, mTouch04RecipeFileSaver, mPathService);
        
        mBasicRecipeCreator = new BasicRecipeCreator();
        mAdvancedRecipeCreator = new AdvancedRecipeCreator();
        mFreestyleRecipeCreator = new FreestyleRecipeCreator();
        mWaterRecipeCreator = new WaterRecipeCreator();
        
        mBasicRecipeValueManager = new BasicRecipeValueManager();
        mAdvancedRecipeValueManager = new AdvancedRecipeValueManager();
        mFreestyleRecipeValueManager = new FreestyleRecipeValueManager();
    }

    /// <summary>
    /// Every menu is closed first so that only one recipe menu is open, and the machine menu gives
    /// way to it. Example: selecting "water" closes all menus and the machine menu, then opens
    /// WaterMenu.
    /// </summary>
    private void MenuButtonSelected(string menu)
    {
        if (mMenus.ContainsKey(menu))
        {
            foreach (var value in mMenus)
            {
                value.Value.Close();
            }
            
            MachineMenu.Close();
            mMenus[menu].Open();
        }
    }

    /// <summary>
    /// An unknown name does nothing; otherwise the menu closes and the machine menu returns.
    /// </summary>
    private void MenuButtonUnselected(string menu)
    {
        if (mMenus.ContainsKey(menu))
        {
            mMenus[menu].Close();
            MachineMenu.Show();
        }
    }

    /// <summary>
    /// Used as the recipe picker's Opened handler; ShowTouch03View undoes it on Closed.
    /// </summary>
    private void HideTouch03View()
    {
        MenuNavigation.Close();
        MachineMenu.Hide();
    }

    private void ShowTouch03View()
    {
        MenuNavigation.Open();
        MachineMenu.Show();
    }

    /// <summary>
    /// Button indices 0–3 follow the order of the names given to MenuNavigation. Keys added for an
    /// earlier language are never removed, so mMenus only grows. A label equal to an existing key
    /// overwrites that entry.
    /// </summary>
    private void UpdateLanguage()
    {
        MenuNavigation.MenuButtons[0].Content = LanguageResourceManager.Instance["Proven"].ToString();
        MenuNavigation.MenuButtons[1].Content = LanguageResourceManager.Instance["Advanced"].ToString();
        MenuNavigation.MenuButtons[2].Content = LanguageResourceManager.Instance["Freestyle"].ToString();
        MenuNavigation.MenuButtons[3].Content = LanguageResourceManager.Instance["Water"].ToString();
        
        mMenus[LanguageResourceManager.Instance["Proven"].ToString()] = BasicMenu;
        mMenus[LanguageResourceManager.Instance["Advanced"].ToString()] = AdvancedMenu;
        mMenus[LanguageResourceManager.Instance["Freestyle"].ToString()] = FreestyleMenu;
        mMenus[LanguageResourceManager.Instance["Water"].ToString()] = WaterMenu;
    }
    
    #endregion
}
