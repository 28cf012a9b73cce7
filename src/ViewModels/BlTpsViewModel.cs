using BorderlandsHexMultitool.Models;
using BorderlandsHexMultitool.Properties;
using BorderlandsHexMultitool.Views;
using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.ExtensionMethods;
using BorderlandsMTLibrary.Helpers;
using BorderlandsMTLibrary.Patches;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Enums = BorderlandsMTLibrary.Enums;
using Games = BorderlandsMTLibrary.Games;
using TpsScanPatterns = BorderlandsMTLibrary.TpsScanPatterns.TpsScanPatterns;

namespace BorderlandsHexMultitool.ViewModels
{
    /// <summary>
    /// Screen for the Pre-Sequel executable. Every patch state is read on a background worker, and
    /// Apply writes only the settings whose value differs from the last read or written state.
    /// </summary>
    public class BlTpsViewModel : Screen
    {
        private bool _isCustomChecked;
        private string _customConsoleKey;

        private bool _cbConsoleStatus;
        private bool _cbArrayLimit;

        //Sanity-Transfer-Bypasspatches
        private bool _cbWeaponSanityStatus;
        private bool _cbItemSanityStatus;

        private int _maxLevel;
        private int _maxCash;
        private int _maxEridium;
        private int _maxSeraph;
        private int _maxTorgue;
        private int _maxMoonstone;
        private int _backpackSpace;
        private int _backpackTrigger;
        private int _vaultSpace;
        private int _vaultSpaceTrigger;

        private bool _showDefaultKeys = true;
        /// <summary>
        /// The unlock flags and the UI caps start from the saved user settings: 255 and 100000
        /// when unlocked, else 92 and 255.
        /// </summary>
        private bool _isMaxLvLUnlocked = Properties.Settings.Default.UnlockedMaxLevelTPS;
        private int _uiMaxLevel = Properties.Settings.Default.UnlockedMaxLevelTPS ? 255 : 92;
        private bool _isMaxBackpackUnlocked = Properties.Settings.Default.UnlockedMaxBackpackTPS;
        private int _uiMaxBackpack = Properties.Settings.Default.UnlockedMaxBackpackTPS ? 100000 : 255;
        private ShellViewModel _shellViewModel;
        //Autoexec
        private string _autoexecButtonText;
        private bool _cbAutoexecFastMode;

        //Offline Patching
        private string _tbAutoexecOnline;
        private string _tbAutoexecOffline;
        private List<string> _onlinePatchCollection;
        private List<string> _offlinePatchCollection;
        private bool _fastModeDisableMovies;
        private bool _cbfastModeDisableMovies;
        private bool _cbForceOfflineHotfixes;

        private BindableCollection<ConsoleKeyModel> _conKey = new BindableCollection<ConsoleKeyModel>();

        public BindableCollection<ConsoleKeyModel> ConKey
        {
            get
            {
                return _conKey;
            }
            set
            {
                _conKey = value;
                NotifyOfPropertyChange(() => ConKey);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        private SayPatch SayPatch;
        private SetPatch SetPatch;
        private PatchBackups patchBackups;

        public bool CbArrayLimit
        {
            get
            {
                return _cbArrayLimit;
            }
            set
            {
                _cbArrayLimit = value;
                NotifyOfPropertyChange(() => CbArrayLimit);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool ShowDefaultKeys
        {
            get
            {
                return _showDefaultKeys;
            }
            set
            {
                _showDefaultKeys = !IsCustomChecked;
                NotifyOfPropertyChange(() => ShowDefaultKeys);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public string CustomConsoleKey
        {
            get
            {
                return _customConsoleKey;
            }
            set
            {
                _customConsoleKey = value;
                NotifyOfPropertyChange(() => CustomConsoleKey);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool IsCustomChecked
        {
            get
            {
                return _isCustomChecked;
            }
            set
            {
                _isCustomChecked = value;
                ShowDefaultKeys = !value;
                NotifyOfPropertyChange(() => IsCustomChecked);
                NotifyOfPropertyChange(() => CanApplyPatches);
                if (value == false)
                {
                    // Leaving custom mode snaps back to the first listed key. This needs ConKey to
                    // be filled already.
                    SelectedKey = ConKey[0];
                }
            }
        }

        private ConsoleKeyModel _selectedKey;

        public ConsoleKeyModel SelectedKey
        {
            get
            {
                return _selectedKey;
            }
            set
            {
                // WPF can push null into SelectedItem when the ComboBox's ItemsSource is replaced,
                // as GetConsoleKey does. Ignoring null keeps the last key and leaves
                // MiscPatches.BLConsoleKey unchanged.
                if (value == null)
                    return;

                _selectedKey = value;
                NotifyOfPropertyChange(() => SelectedKey);
                NotifyOfPropertyChange(() => CanApplyPatches);
                MiscPatches.BLConsoleKey = value.ConsoleKey;
            }
        }

        public int UIMaxLevel
        {
            get
            {
                return _uiMaxLevel;
            }
            set
            {
                if (value == UIMaxLevel)
                    return;

                // The stored value always follows IsMaxLvLUnlocked: 255 when unlocked, 92 when
                // locked.
                if (IsMaxLvLUnlocked)
                    _uiMaxLevel = 255;
                else _uiMaxLevel = 92;

                NotifyOfPropertyChange(() => UIMaxLevel);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool IsMaxLvLUnlocked
        {
            get
            {
                return _isMaxLvLUnlocked;
            }
            set
            {
                if (value == IsMaxLvLUnlocked)
                    return;

                _isMaxLvLUnlocked = value;

                if (IsMaxLvLUnlocked)
                    _uiMaxLevel = 255;
                else _uiMaxLevel = 92;

                NotifyOfPropertyChange(() => UIMaxLevel);
                NotifyOfPropertyChange(() => IsMaxLvLUnlocked);
                NotifyOfPropertyChange(() => CanApplyPatches);

                Settings.Default.UnlockedMaxLevelTPS = value;
                Settings.Default.Save();
            }
        }

        public int UIMaxBackpack
        {
            get
            {
                return _uiMaxBackpack;
            }
            set
            {
                if (value == UIMaxBackpack)
                    return;

                // The stored value always follows IsMaxBackpackUnlocked: 100000 when unlocked, 255
                // when locked.
                if (IsMaxBackpackUnlocked)
                    _uiMaxBackpack = 100000;
                else _uiMaxBackpack = 255;

                NotifyOfPropertyChange(() => UIMaxBackpack);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public bool IsMaxBackpackUnlocked
        {
            get
            {
                return _isMaxBackpackUnlocked;
            }
            set
            {
                if (value == IsMaxBackpackUnlocked)
                    return;

                _isMaxBackpackUnlocked = value;

                if (IsMaxBackpackUnlocked)
                    _uiMaxBackpack = 100000;
                else _uiMaxBackpack = 255;

                NotifyOfPropertyChange(() => UIMaxBackpack);
                NotifyOfPropertyChange(() => IsMaxBackpackUnlocked);
                NotifyOfPropertyChange(() => CanApplyPatches);

                Settings.Default.UnlockedMaxBackpackTPS = value;
                Settings.Default.Save();
            }
        }

        public string AutoexecButtonText
        {
            get
            {
                return _autoexecButtonText;
            }
            set
            {
                _autoexecButtonText = value;
                NotifyOfPropertyChange(() => AutoexecButtonText);
            }
        }

        public bool CbAutoexecFastMode
        {
            get
            {
                return _cbAutoexecFastMode;
            }
            set
            {
                _cbAutoexecFastMode = value;
                NotifyOfPropertyChange(() => CbAutoexecFastMode);
            }
        }

        public bool CbForceOfflineHotfixes
        {
            get { return _cbForceOfflineHotfixes; }
            set
            {
                _cbForceOfflineHotfixes = value;
                NotifyOfPropertyChange(() => CbForceOfflineHotfixes);
            }
        }

        public string StartupConsoleKey { get; set; }
        public int StartupCash { get; set; }
        public int StartupMoonstone { get; set; }
        public int StartupMaxLevel { get; set; }
        public int StartupBackpackSpace { get; set; }
        public int StartupBackpackTrigger { get; set; }
        public int StartupVaultSpace { get; set; }
        public int StartupVaultSpaceTrigger { get; set; }
        public bool StartupConsolePatch { get; set; }
        public bool StartupArrayPatch { get; set; }
        public bool StartupWeaponSanityPatch { get; set; }
        public bool StartupItemSanityPatch { get; set; }
        public bool CanApplyPatches
        {
            get
            {
                // SelectedKey stays null until GetConsoleKey has filled ConKey. The null
                // dereference this causes is caught below and turns into false, so Apply stays
                // disabled while loading.
                try
                {
                    // The Startup* values are the last state read from or written to the file. Any
                    // difference from the bound fields enables Apply. Among currencies only cash
                    // and moonstone take part; eridium, seraph and torgue do not.
                    return (StartupConsolePatch != CbConsoleStatus //Checks the Checkbox
                        || StartupArrayPatch != CbArrayLimit //Checks the Checkbox
                        || StartupWeaponSanityPatch != CbWeaponSanityStatus//Checks the Checkbox
                        || StartupItemSanityPatch != CbItemSanityStatus //Checks the Checkbox
                        || (!IsCustomChecked && StartupConsoleKey != SelectedKey.ConsoleKey) //Default Keybinding
                        || (IsCustomChecked && StartupConsoleKey != CustomConsoleKey) //Custom Keybinding
                        || StartupCash != MaxCash //Numericfield
                        || StartupMoonstone != MaxMoonstone //Numericfield
                        || StartupMaxLevel != MaxLevel //Numericfield
                        || StartupBackpackSpace != BackpackSpace //Numericfield
                        || StartupBackpackTrigger != BackpackTrigger //Numericfield
                        || StartupVaultSpace != VaultSpace //Numericfield
                        || StartupVaultSpaceTrigger != VaultSpaceTrigger); //Numericfield
                }
                catch (NullReferenceException)
                {
                    return false;
                }
            }
        }
        public List<string> OnlinePatchCollection
        {
            get
            {
                return _onlinePatchCollection;
            }
            set
            {
                _onlinePatchCollection = value;
                NotifyOfPropertyChange(() => OnlinePatchCollection);
            }
        }

        public List<string> OfflinePatchCollection
        {
            get
            {
                return _offlinePatchCollection;
            }
            set
            {
                _offlinePatchCollection = value;
                NotifyOfPropertyChange(() => OfflinePatchCollection);
            }
        }

        public bool CbFastModeDisableMovies
        {
            get
            {
                return _cbfastModeDisableMovies;
            }
            set
            {
                _cbfastModeDisableMovies = value;
                ToggleStartupMovies();
                NotifyOfPropertyChange(() => CbFastModeDisableMovies);
            }
        }

        public BlTpsViewModel(ShellViewModel shellViewModel)
        {
            _shellViewModel = shellViewModel;

            // Progress<T> captures the synchronization context at construction. Because it is
            // built here on the UI thread, reports from the worker update the progress bar on the
            // UI thread.
            progress = new Progress<int>(i => { ld.progressBarLoadingDialog.Value = i; });

            ld.Owner = Window.GetWindow(Application.Current.MainWindow);
            ld.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The loading dialog stays up and the main window stays disabled until
            // Bw_RunWorkerCompleted closes and re-enables them.
            ld.Show();
            Application.Current.MainWindow.IsEnabled = false;

            FileStreamHelper.OnSelectedGameChanged += FileStreamHelper_OnSelectedGameChanged;
            // The handler is attached before SelectedGame is set, so a change raised by this
            // assignment already clears the address cache.
            FileStreamHelper.SelectedGame = Games.GamesEnum.BlTps;
            Deactivated += BlTpsViewModel_Deactivated;
            bw.DoWork += Bw_DoWork;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            bw.RunWorkerAsync();
        }

        private Task BlTpsViewModel_Deactivated(object sender, DeactivationEventArgs e)
        {
            if (e.WasClosed) FileStreamHelper.OnSelectedGameChanged -= FileStreamHelper_OnSelectedGameChanged;
            return Task.CompletedTask;
        }

        private void FileStreamHelper_OnSelectedGameChanged(object source, GameInfoChangedEventArgs e)
        {
            // A game change drops the addresses found for the previous game, so stale offsets are
            // never reused.
            PatternScanHelper.addressCollection = new AddressCollection();
        }

        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ld.Close();
            Application.Current.MainWindow.IsEnabled = true;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.GetBaseException().Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Only offered when the console patch was not found during loading. Choosing No
            // records both values as unpatched.
            if (StartupConsolePatch == false)
            {
                switch (MessageBox.Show("Would you like to apply the Console-Patch now?", "Console Patch is not applied!",
                    MessageBoxButton.YesNo))
                {
                    case MessageBoxResult.Yes:

                        MiscPatches.PatchSetCommand(PatternScanHelper.addressCollection.SetAddress);
                        MiscPatches.PatchSayCommand(PatternScanHelper.addressCollection.SayAddress);
                        StartupConsolePatch = true;
                        CbConsoleStatus = true;
                        // The backup is taken after only the set and say commands have been
                        // written. The item sanity and level bytes it captures are therefore still
                        // as read from the file.
                        CreateBackup();

                        // An empty stored key after patching is replaced by F6. It is set in the
                        // file, in StartupConsoleKey, in BLConsoleKey and in the selected key
                        // together, so CanApplyPatches sees no pending change afterwards.
                        if (string.IsNullOrEmpty(MiscPatches.GetConsoleKey()))
                        {
                            MiscPatches.SetConsoleKey("F6");
                            StartupConsoleKey = "F6";
                            MiscPatches.BLConsoleKey = "F6";
                            SelectedKey = ConKey.First(x => x.ConsoleKey == "F6");

                            MessageBox.Show("Applied Console-Patch and set the ConsoleKey to \"F6\"!\n" +
                                            "If you do not want to apply any other patches, you can now close this application!",
                                "Applied Console-Patch!", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            MessageBox.Show("Applied Console-Patch!\nIf you do not want to apply any other patches, you can now close this application!",
                                "Success!", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        break;
                    case MessageBoxResult.No:
                        StartupConsolePatch = false;
                        CbConsoleStatus = false;
                        break;
                }
            }
        }
        public Progress<int> progress;

        public LoadingDialog ld = new LoadingDialog();
        public BackgroundWorker bw = new BackgroundWorker();

        public Currencies BlTpsCurrencies = new Currencies();

        /// <summary>
        /// Reads every patch state from the executable in a fixed order and reports one progress
        /// step per read.
        /// </summary>
        private async Task GetPatchStatus(IProgress<int> progress)
        {
            FileStreamHelper.SelectedGame = Games.GamesEnum.BlTps;

            // The eleven reads report 1 through 11 in order.
            // GetConsoleKey has to run before anything that reads SelectedKey. Custom patches come
            // last because they build view elements.
            var count = 1;
            GetConsoleStatus();
            progress.Report(count++);

            GetMaxLevel();
            progress.Report(count++);

            GetCurrencies();
            progress.Report(count++);

            GetBackpack();
            progress.Report(count++);

            GetVault();
            progress.Report(count++);

            GetConsoleKey();
            progress.Report(count++);

            GetArrayLimitStatus();
            progress.Report(count++);

            GetWeaponSanityStatus();
            progress.Report(count++);

            GetItemSanityStatus();
            progress.Report(count++);

            GetCustomPatchValues();
            progress.Report(count++);

            CheckStartupMovies();
            progress.Report(count++);
        }

        /// <summary>
        /// Worker body. It reads all patch states and then loads the stored byte backups for this
        /// game version.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            FileStreamHelper.SelectedGame = Games.GamesEnum.BlTps;
            SetPatch = new SetPatch();
            SayPatch = new SayPatch();

            GetPatchStatus(progress).Wait();

            // Backups are kept per game version. GetBackups replaces this instance with whatever
            // is stored for TPS.
            patchBackups = new PatchBackups(FileStreamHelper.BLTPSVersion.ToString());
            patchBackups = patchBackups.GetBackups(Games.GamesEnum.BlTps);
            // The handler removes itself after each run whose reads all succeed, and UndoAll adds
            // it back before running the worker again. Without the removal, every UndoAll would attach one more copy and
            // all reads would run several times.
            bw.DoWork -= Bw_DoWork;
        }
        private void CheckStartupMovies()
        {
            var myDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            string[] text = File.ReadAllLines(Path.Combine(myDocuments, "My Games", "Borderlands The Pre-Sequel", "WillowGame", "Config", "WillowEngine.ini"));

            foreach (string line in text)
            {
                // Any StartupMovies line ending in one of these entries ticks the disable-movies
                // box.
                if (line.StartsWith("StartupMovies=", StringComparison.InvariantCultureIgnoreCase))
                    if (line.EndsWith(";2K_logo", StringComparison.InvariantCultureIgnoreCase)
                        || line.EndsWith(";Gearbox_logo", StringComparison.InvariantCultureIgnoreCase)
                        || line.EndsWith(";2K_Australia_Logo", StringComparison.InvariantCultureIgnoreCase)
                        || line.EndsWith(";NVidia", StringComparison.InvariantCultureIgnoreCase)
                        || line.EndsWith(";Loading", StringComparison.InvariantCultureIgnoreCase))
                    {
                        CbFastModeDisableMovies = true;
                    }
            }
        }
        /// <summary>
        /// Adds or removes the ";" that disables each StartupMovies entry in WillowEngine.ini,
        /// following the checkbox.
        /// </summary>
        private void ToggleStartupMovies()
        {
            var myDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(myDocuments, "My Games", "Borderlands The Pre-Sequel", "WillowGame", "Config", "WillowEngine.ini");

            // One copy is iterated and the other edited, so lineCounter indexes both identically.
            var lines = File.ReadAllLines(path);
            var text = File.ReadAllLines(path);

            var lineCounter = 0;
            foreach (string line in lines)
            {
                if (line.StartsWith("StartupMovies=", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (CbFastModeDisableMovies)
                    {
                        // A leading ";" after "StartupMovies=" marks the entry as disabled, e.g.
                        // "StartupMovies=2K_logo" becomes "StartupMovies=;2K_logo". A line that is
                        // exactly "StartupMovies=" becomes "StartupMovies=;".
                        if (!line.Substring("StartupMovies=".Length).StartsWith(";"))
                        {
                            text[lineCounter] = "StartupMovies=;" + line.Substring("StartupMovies=".Length);
                        }
                    }
                    else
                    {
                        if (line.Substring("StartupMovies=".Length).StartsWith(";"))
                        {
                            // Re-enabling removes exactly one leading ";".
                            text[lineCounter] = "StartupMovies=" + line.Substring("StartupMovies=".Length + 1);
                        }
                    }
                }
                lineCounter++;
            }

            File.WriteAllLines(path, text);
        }

        private void GetCustomPatchValues()
        {
            // The item replaces the earlier run's, inserted at the front. Offset 60 matches the
            // Find offset, and 1 and 25 are the values for off and on.
            CustomPatchHelper.PatchItems.RemoveAll(x => x.Game == "TPS" && x.PatchName == "Disable BL3 Ads");
            CustomPatchHelper.PatchItems.Insert(0, new CustomPatchItem()
            {
                Address = PatternScanHelper.Find(GeneralScanPatterns.BL3Ads, 60, false),
                Offset = 60,
                DisabledValue = 1,
                EnabledValue = 25,
                Game = "TPS",
                PatchName = "Disable BL3 Ads",
                ToolTipText = "Disables the Mainmenu Ads for Borderlands 3!",
                PatchSignatureWildcard = GeneralScanPatterns.BL3Ads,
                UiElement = Enums.CustomPatchUiElement.CheckBox,
                ValueName = "Disable Ads"
            });

            // Only items tagged "TPS" are read from this executable.
            foreach (var item in CustomPatchHelper.PatchItems)
            {
                if (item.Game == "TPS")
                {
                    item.ReadCustomPatch();
                }
            }

            (GetView() as BlTpsView).CreateCustomPatchElements();
        }

        #region Get/Set TPS Stuff
        public int BackpackSpace
        {
            get
            {
                return _backpackSpace;
            }
            set
            {
                _backpackSpace = value;
                NotifyOfPropertyChange(() => BackpackSpace);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int BackpackTrigger
        {
            get
            {
                return _backpackTrigger;
            }
            set
            {
                _backpackTrigger = value;
                NotifyOfPropertyChange(() => BackpackTrigger);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int VaultSpaceTrigger
        {
            get
            {
                return _vaultSpaceTrigger;
            }
            set
            {
                _vaultSpaceTrigger = value;
                NotifyOfPropertyChange(() => VaultSpaceTrigger);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int VaultSpace
        {
            get
            {
                return _vaultSpace;
            }
            set
            {
                _vaultSpace = value;
                NotifyOfPropertyChange(() => VaultSpace);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int MaxCash
        {
            get
            {
                return _maxCash;
            }
            set
            {
                _maxCash = value;
                NotifyOfPropertyChange(() => MaxCash);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int MaxEridium
        {
            get
            {
                return _maxEridium;
            }
            set
            {
                _maxEridium = value;
                NotifyOfPropertyChange(() => MaxEridium);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int MaxSeraph
        {
            get
            {
                return _maxSeraph;
            }
            set
            {
                _maxSeraph = value;
                NotifyOfPropertyChange(() => MaxSeraph);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int MaxTorgue
        {
            get
            {
                return _maxTorgue;
            }
            set
            {
                _maxTorgue = value;
                NotifyOfPropertyChange(() => MaxTorgue);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int MaxMoonstone
        {
            get
            {
                return _maxMoonstone;
            }
            set
            {
                _maxMoonstone = value;
                NotifyOfPropertyChange(() => MaxMoonstone);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public int MaxLevel
        {
            get
            {
                return _maxLevel;
            }
            set
            {
                _maxLevel = value;
                NotifyOfPropertyChange(() => MaxLevel);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public bool CbConsoleStatus
        {
            get
            {
                return _cbConsoleStatus;
            }
            set
            {
                _cbConsoleStatus = value;
                NotifyOfPropertyChange(() => CbConsoleStatus);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        //Sanity-Transfer-Bypasspatches
        public bool CbWeaponSanityStatus
        {
            get
            {
                return _cbWeaponSanityStatus;
            }
            set
            {
                _cbWeaponSanityStatus = value;
                NotifyOfPropertyChange(() => CbWeaponSanityStatus);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public bool CbItemSanityStatus
        {
            get
            {
                return _cbItemSanityStatus;
            }
            set
            {
                _cbItemSanityStatus = value;
                NotifyOfPropertyChange(() => CbItemSanityStatus);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }
        public void GetMaxLevel()
        {
            try
            {
                LevelPatch.GetLevelInfo();
                MaxLevel = PlayerLevel.MaxLevel;
                StartupMaxLevel = MaxLevel;

                // A stored cap above the locked UI limit of 92 means the level unlock was applied
                // earlier. The UI cap is raised to 255 so the value stays in range. Setting
                // IsMaxLvLUnlocked also saves the settings.
                if (MaxLevel > 92)
                {
                    UIMaxLevel = 255;
                    IsMaxLvLUnlocked = true;
                }
            }
            catch (Exception)
            {
                // These readers run on the BackgroundWorker thread, so hiding the view element
                // goes through the dispatcher. A failed read hides only that section and loading
                // continues.
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.MaxLevelExpander.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetCurrencies()
        {
            try
            {
                MaxCash = BlTpsCurrencies.GetCurrency(Currencies.Targets.Cash);
                MaxMoonstone = BlTpsCurrencies.GetCurrency(Currencies.Targets.Moonstone);
                StartupCash = MaxCash;
                StartupMoonstone = MaxMoonstone;
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.CurrencyExpander.Visibility = Visibility.Hidden;
                });
            }
        }

        public void GetBackpack()
        {
            try
            {
                // Space and trigger are read at offsets 12 and 8 from the same backpack pattern
                // match.
                BackpackSpace = Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 12), 4);
                BackpackTrigger = Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 8), 1);
                StartupBackpackSpace = BackpackSpace;
                StartupBackpackTrigger = BackpackTrigger;

                // Likewise a stored backpack size above 255 switches the UI cap to 100000.
                if (BackpackSpace > 255)
                {
                    UIMaxBackpack = 100000;
                    IsMaxBackpackUnlocked = true;
                }
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.BackpackExpander.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetVault()
        {
            try
            {
                // Vault space and trigger sit at offsets 43 and 39 from that same backpack match.
                VaultSpace = Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 43), 1);
                VaultSpaceTrigger = Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 39), 1);
                StartupVaultSpace = VaultSpace;
                StartupVaultSpaceTrigger = VaultSpaceTrigger;
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.VaultExpander.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetConsoleStatus()
        {
            try
            {
                int set = MiscPatches.GetSetCommandPatchStatus(PatternScanHelper.addressCollection.SetAddress);

                byte[] sayCheckbytes;
                // The reader is created with leaveOpen true, so disposing it here leaves the
                // shared stream from GetMemoryStream open for the reads that follow.
                using (BinaryReader reader = new BinaryReader(FileStreamHelper.GetMemoryStream(), Encoding.UTF8, true))
                {
                    reader.BaseStream.Position = PatternScanHelper.addressCollection.SayAddress;
                    sayCheckbytes = reader.ReadBytes(6);
                }

                bool isSayZero = sayCheckbytes.SequenceEqual(new byte[6] { 0, 0, 0, 0, 0, 0 });
                // The console counts as patched only when both checks hold: the set-command read
                // gives any value other than 0xC0 and all six bytes at the say address are zero.
                // Either check alone leaves the box unticked.
                CbConsoleStatus = set != 0xC0 && isSayZero;

                StartupConsolePatch = set != 0xC0 && isSayZero;
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.ConsoleAndSetExpander.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetArrayLimitStatus()
        {
            try
            {
                ArrayLimitPatch.ArrayLimitAddress = PatternScanHelper.Find(GeneralScanPatterns.ArrayLimitPattern, -1);
                ArrayLimitPatch.ArrayLimitMessageAddress = PatternScanHelper.Find(TpsScanPatterns.ArrayLimitConsoleMessagePattern, -1);

                int result = ArrayLimitPatch.ReadArrayLimitStatus();

                // Only a status value of exactly 117 reads as the array limit being lifted. Any
                // other value leaves the box unticked.
                CbArrayLimit = result == 117;
                StartupArrayPatch = CbArrayLimit;
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.ArrayLimitExpander.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetWeaponSanityStatus()
        {
            try
            {
                CbWeaponSanityStatus = SanityCheckPatch.WeaponSanityStatus();
                StartupWeaponSanityPatch = CbWeaponSanityStatus;
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.CbWeaponSanityStatus.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetItemSanityStatus()
        {
            try
            {
                CbItemSanityStatus = SanityCheckPatch.ItemSanityStatus();
                StartupItemSanityPatch = CbItemSanityStatus;
            }
            catch (Exception)
            {
                BlTpsView view = GetView() as BlTpsView;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    view.CbItemSanityStatus.Visibility = Visibility.Hidden;
                });
            }
        }
        public void GetConsoleKey()
        {
            try
            {
                // The collection is replaced rather than cleared, so every reload starts again
                // from the full key list.
                ConKey = null;

                ConKey = new BindableCollection<ConsoleKeyModel>();
                ConKey.AddRange(ConsoleKeyModel.GetAllPossibleKeys());

                string readConsoleKey = MiscPatches.GetConsoleKey();

                // "Undefine" means no key is bound, so the first entry is chosen. A key that is
                // missing from the list (one the custom-key box wrote, say) falls back to it too.
                if (readConsoleKey == "Undefine")
                {
                    SelectedKey = ConKey[0];
                }
                else
                {
                    SelectedKey = ConKey.Where(x => x.ConsoleKey == readConsoleKey).FirstOrDefault() ?? ConKey[0];
                }

                StartupConsoleKey = readConsoleKey;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Restores console, level, currencies, array limit, sanity checks, backpack and vault,
        /// then rereads everything.
        /// </summary>
        public void UndoAll()
        {
            // Patching is refused while the game file is in use.
            if (!FileStreamHelper.IsFileInUse())
            {
                MiscPatches.RestoreSetCommand(PatternScanHelper.addressCollection.SetAddress);

                //MaxLevel
                if (FileStreamHelper.CurrentVersionTPS >= Games.TpsVersions.V1_0_7)
                {
                    MiscPatches.RestoreSayCommand(PatternScanHelper.addressCollection.SayAddress);

                    int checkAddress = PatternScanHelper.Find(TpsScanPatterns.LevelCheck1PatternWildcard, 14);

                    int checkAddress2 = PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 13);

                    int checkAddress3 = PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11);

                    // patchBackups may be null if the worker has not finished. The
                    // null-conditional chain then passes null as the level backup.
                    PlayerLevel.RemoveLevelPatch(checkAddress, checkAddress2, checkAddress3, patchBackups?.Patches?.Where(x => x.Name == "MaxLevel").FirstOrDefault());

                    //Currencys
                    CurrencyPatch.SetBlTpsCurrencies(PatternScanHelper.Find(TpsScanPatterns.CurrencyPatternWildcardUHD, 0), 99999999, 500);
                }
                else
                {
                    MiscPatches.RestoreSayCommand(PatternScanHelper.addressCollection.SayAddress);

                    int checkAddress = PatternScanHelper.Find(TpsScanPatterns.LevelCheck1Pattern, -1);

                    int checkAddress2 = PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11);

                    int checkAddress3 = PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11);

                    PlayerLevel.RemoveLevelPatch(checkAddress, checkAddress2, checkAddress3, patchBackups?.Patches?.Where(x => x.Name == "MaxLevel").FirstOrDefault());

                    //Currencys
                    CurrencyPatch.SetBlTpsCurrencies(PatternScanHelper.Find(TpsScanPatterns.CurrencyPattern, -8), 99999999, 500);
                }

                //Sanity-Transfer-Bypasspatches
                ArrayLimitPatch.RestoreArrayLimit();
                SanityCheckPatch.DisableWeaponBypass();
                // Undo passes null here. ApplyPatches passes the stored ItemSanityCheck backup
                // when the box is unticked.
                SanityCheckPatch.DisableItemBypass(null);

                //MaxBackpack
                BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 39, 39);

                //Vault
                BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 24, 24);
                //Slap all the reads back

                bw.DoWork += Bw_DoWork;
                bw.RunWorkerAsync();

                NotifyOfPropertyChange(() => CanApplyPatches);
            }
            else
            {
                MessageBox.Show("Looks like your game is still opened!\nMake sure to close the game/kill any remaining Borderlands-Process via Task Manager");
            }
        }


        /// <summary>
        /// Writes only the patches whose bound value differs from its Startup* value and counts
        /// each one that is written.
        /// </summary>
        public void ApplyPatches()
        {
            int appliedPatches = 0;

            if (!FileStreamHelper.IsFileInUse())
            {
                // The backup path swaps the extension, e.g. "Borderlands.exe" becomes
                // "Borderlands.bk". The prompt only appears while no such file exists.
                if (!File.Exists(FileStreamHelper.BlTpsPath.Replace(".exe", ".bk")))
                {
                    if (MessageBox.Show("Would you like to create a backup before applying?", "No backup found!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        BackupRestoreHelper.CreateFileBackup(FileStreamHelper.BlTpsPath);
                        // The shell shows information based on the game path, so it is told to
                        // refresh after a backup is made.
                        _shellViewModel.NotifyOfPropertyChange(() => _shellViewModel.BlTpsPath);
                    }
                }
                //Check if console Status changed
                if (StartupConsolePatch != CbConsoleStatus)
                {
                    //If box is checked, write console code
                    if (CbConsoleStatus == true)
                    {
                        MiscPatches.PatchSetCommand(PatternScanHelper.addressCollection.SetAddress);
                        MiscPatches.PatchSayCommand(PatternScanHelper.addressCollection.SayAddress);

                    }
                    //If box is not checked, restore the console code
                    else if (CbConsoleStatus == false)
                    {
                        MiscPatches.RestoreSetCommand(PatternScanHelper.addressCollection.SetAddress);
                        MiscPatches.RestoreSayCommand(PatternScanHelper.addressCollection.SayAddress);

                    }

                    // Updating the Startup* value after each write keeps the next Apply from
                    // writing the same patch again and lets CanApplyPatches turn false.
                    StartupConsolePatch = CbConsoleStatus;
                    appliedPatches++;
                }

                //Check if Arraypatch changed
                if (StartupArrayPatch != CbArrayLimit)
                {
                    if (CbArrayLimit == true)
                    {
                        ArrayLimitPatch.SetArrayLimit();
                    }
                    else
                    {
                        ArrayLimitPatch.RestoreArrayLimit();
                    }
                    StartupArrayPatch = CbArrayLimit;
                    appliedPatches++;
                }
                //Check if WeaponSanity patch changed
                if (StartupWeaponSanityPatch != CbWeaponSanityStatus)
                {
                    if (CbWeaponSanityStatus == true)
                    {
                        SanityCheckPatch.EnableWeaponBypass();
                    }
                    else
                    {
                        SanityCheckPatch.DisableWeaponBypass();
                    }
                    StartupWeaponSanityPatch = CbWeaponSanityStatus;
                    appliedPatches++;
                }

                //Check if ItemSanity patch changed
                if (StartupItemSanityPatch != CbItemSanityStatus)
                {
                    if (CbItemSanityStatus == true)
                    {
                        SanityCheckPatch.EnableItemBypass();

                    }
                    else
                    {
                        SanityCheckPatch.DisableItemBypass(patchBackups?.Patches?.Where(x => x.Name == "ItemSanityCheck").FirstOrDefault());
                    }
                    StartupItemSanityPatch = CbItemSanityStatus;
                    appliedPatches++;
                }
                //Check if Keybind changed
                if (IsCustomChecked == false
                    && StartupConsoleKey != SelectedKey.ConsoleKey
                    && MiscPatches.SetConsoleKey(SelectedKey.ConsoleKey))
                {
                    appliedPatches++;
                    StartupConsoleKey = SelectedKey.ConsoleKey;
                }
                //Check if Custom Keybind changed
                if (IsCustomChecked == true
                    && StartupConsoleKey != CustomConsoleKey
                    && MiscPatches.SetConsoleKey(CustomConsoleKey))
                {
                    appliedPatches++;
                    StartupConsoleKey = CustomConsoleKey;
                }
                //Check if Backpack changed
                if (StartupBackpackSpace != BackpackSpace || StartupBackpackTrigger != BackpackTrigger)
                {
                    //MaxBackpack 
                    BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), BackpackSpace, BackpackTrigger);
                    StartupBackpackSpace = BackpackSpace;
                    StartupBackpackTrigger = BackpackTrigger;
                    appliedPatches++;
                }
                //Check if vault changed
                if (StartupVaultSpace != VaultSpace || StartupVaultSpaceTrigger != VaultSpaceTrigger)
                {
                    //Vault
                    BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), VaultSpace, VaultSpaceTrigger);
                    StartupVaultSpace = VaultSpace;
                    StartupVaultSpaceTrigger = VaultSpaceTrigger;
                    appliedPatches++;
                }
                //Check Level
                if (StartupMaxLevel != MaxLevel)
                {
                    //MaxLevel
                    if (FileStreamHelper.CurrentVersionTPS >= Games.TpsVersions.V1_0_7)
                    {
                        PlayerLevel.ApplyLevelPatch(
                        PatternScanHelper.Find(TpsScanPatterns.LevelCheck1PatternWildcard, 14),
                        PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 13),
                        PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11), MaxLevel);
                    }
                    else
                    {
                        PlayerLevel.ApplyLevelPatch(
                        PatternScanHelper.Find(TpsScanPatterns.LevelCheck1Pattern, -1),
                        PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11),
                        PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11), MaxLevel);
                    }
                    StartupMaxLevel = MaxLevel;
                    appliedPatches++;
                }
                //Check Currencys
                if (StartupCash != MaxCash || StartupMoonstone != MaxMoonstone)
                {
                    if (FileStreamHelper.CurrentVersionTPS >= Games.TpsVersions.V1_0_7)
                    {
                        CurrencyPatch.SetBlTpsCurrencies(PatternScanHelper.Find(TpsScanPatterns.CurrencyPatternWildcardUHD, 0), MaxCash, MaxMoonstone);
                    }
                    else
                    {
                        CurrencyPatch.SetBlTpsCurrencies(PatternScanHelper.Find(TpsScanPatterns.CurrencyPattern, -8), MaxCash, MaxMoonstone);
                    }

                    StartupCash = MaxCash;
                    StartupMoonstone = MaxMoonstone;
                    appliedPatches++;
                }
                //Finally, show notification and refresh startup Variables
                if (appliedPatches > 0)
                {
                    NotifyOfPropertyChange(() => CanApplyPatches);
                    MessageBox.Show($"Applied {appliedPatches} patch(es)! Have fun!", "Applied Patches!", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // With nothing applied, the stream returned by GetMemoryStream is disposed
                    // here.
                    FileStreamHelper.GetMemoryStream().Dispose();
                    NotifyOfPropertyChange(() => CanApplyPatches);
                    MessageBox.Show("No changes were detected. No patches applied!", "No Patches applied!", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else
            {
                MessageBox.Show("Looks like your game is still opened!\nMake sure to close the game/kill any remaining Borderlands-Process via Task Manager", "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        /// <summary>
        /// Saves the original item-sanity and level bytes the first time. Later undo uses them
        /// through the patch names "ItemSanityCheck" and "MaxLevel".
        /// </summary>
        public void CreateBackup()
        {
            // Original bytes are captured only once per game. Later calls reload the stored
            // backups instead of overwriting them with bytes that may already be patched.
            if (!patchBackups.DoesBackupExist(Games.GamesEnum.BlTps))
            {
                patchBackups.Patches.Add(new Patch()
                {
                    Name = "ItemSanityCheck",
                    OriginalBytes = SanityCheckPatch.GetItemSanityBytes(),
                    Game = Games.GamesEnum.BlTps
                });

                patchBackups.Patches.Add(new Patch()
                {
                    Name = "MaxLevel",
                    OriginalBytes = PlayerLevel.GetLevelBytes(),
                    Game = Games.GamesEnum.BlTps
                });

                patchBackups.SaveBackups(Games.GamesEnum.BlTps);
            }
            else
            {
                patchBackups = patchBackups.GetBackups(Games.GamesEnum.BlTps);
            }
        }
    }
}
