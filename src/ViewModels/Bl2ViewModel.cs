/*
 * Reads the patch state of the selected game executable on a background worker and shows it as
 * bindable properties, then writes back only what the user changed. Each Startup* property holds
 * the value read from the file or last written, and the matching bound property holds the user's
 * choice. CanApplyPatches compares each pair, and most setters re-raise it. The constructor starts
 * the load: Bw_DoWork runs GetPatchStatus and loads patch backups, and Bw_RunWorkerCompleted
 * closes the loading dialog and offers the console patch. ApplyPatches and UndoAll locate bytes
 * through PatternScanHelper.Find and the shared addressCollection, which is rebuilt whenever the
 * selected game changes.
 */
using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using BorderlandsMTLibrary.Patches;
using BorderlandsHexMultitool.Models;
using BorderlandsHexMultitool.Views;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using BorderlandsHexMultitool.Services;
using BorderlandsMTLibrary.ExtensionMethods;

namespace BorderlandsHexMultitool.ViewModels
{
    /// <summary>
    /// A Caliburn.Micro screen for one game view. Its view is cast to Bl2View in several places, so
    /// it must be shown with that view before the loaders run.
    /// </summary>
    public class Bl2ViewModel : Screen
    {
        /// <summary>
        /// Starts true, but the setter ignores its argument and always stores the opposite of
        /// IsCustomChecked.
        /// </summary>
        private bool _showDefaultKeys = true;
        /// <summary>
        /// Both unlock flags start from user settings, and their setters save them back, so the
        /// choice carries over to the next launch.
        /// </summary>
        private bool _isMaxLvLUnlocked = Properties.Settings.Default.UnlockedMaxLevel;
        private bool _isMaxBackpackUnlocked = Properties.Settings.Default.UnlockedMaxBackpack;
        /// <summary>
        /// The bound values below stay 0 until the background load fills them. Their Startup*
        /// partners also stay 0, so nothing counts as pending before then.
        /// </summary>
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
        private bool _isCustomChecked;
        private string _customConsoleKey;
        /// <summary>
        /// GetConsoleKey replaces this list on every load. Until then it is empty, so indexing
        /// ConKey[0] would throw.
        /// </summary>
        private BindableCollection<ConsoleKeyModel> _conKey = new BindableCollection<ConsoleKeyModel>();
        private ConsoleKeyModel _selectedKey;
        private bool _cbConsoleStatus;
        private bool _cbArrayLimit;
        private bool _cbWeaponSanityStatus;
        private bool _cbItemSanityStatus;
        /// <summary>
        /// The caps start from the saved unlock flags (255 and 100000 when unlocked, else 92 and
        /// 255) until the file read raises them.
        /// </summary>
        private int _uiMaxLevel = Properties.Settings.Default.UnlockedMaxLevel ? 255 : 92;
        private int _uiMaxBackpack = Properties.Settings.Default.UnlockedMaxBackpack ? 100000 : 255;
        private string _autoexecButtonText;
        private bool _cbAutoexecFastMode;
        private string _tbAutoexecOnline;
        private string _tbAutoexecOffline;
        /// <summary>
        /// These lists stay null until FilterOnline or FilterOffline runs, which happens when the
        /// autoexec text boxes get a value.
        /// </summary>
        private List<string> _onlinePatchCollection;
        private List<string> _offlinePatchCollection;
        private bool _cbfastModeDisableMovies;
        private bool _cbForceOfflineHotfixes;
        /// <summary>
        /// Baseline values: what the file held at load time, or what ApplyPatches last wrote.
        /// ApplyPatches only touches a patch when its bound property differs from this baseline.
        /// </summary>
        public bool StartupConsolePatch { get; set; }
        public bool StartupArrayPatch { get; set; }
        public bool StartupWeaponSanityPatch { get; set; }
        public bool StartupItemSanityPatch { get; set; }
        public string StartupConsoleKey { get; set; }
        public int StartupCash { get; set; }
        public int StartupEridium { get; set; }
        public int StartupSeraph { get; set; }
        public int StartupTorgue { get; set; }
        public int StartupMaxLevel { get; set; }
        public int StartupBackpackSpace { get; set; }
        public int StartupBackpackTrigger { get; set; }
        public int StartupVaultSpace { get; set; }
        public int StartupVaultSpaceTrigger { get; set; }
        /// <summary>
        /// UndoAll writes the currencies at this instance's LastAddress, so the same instance read
        /// in GetCurrencies has to be kept.
        /// </summary>
        public Currencies Bl2Currencies = new Currencies();
        private readonly 
            ShellViewModel _shellViewModel;

        public BindableCollection<ConsoleKeyModel> ConKey
        {
            get { return _conKey; }
            set
            {
                _conKey = value;
                NotifyOfPropertyChange(() => ConKey);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public ConsoleKeyModel SelectedKey
        {
            get { return _selectedKey; }
            set
            {
                // A null selection is ignored, so the key survives a list swap that briefly clears
                // the bound selection, such as the one in GetConsoleKey.
                if (value != null)
                {
                    _selectedKey = value;
                    NotifyOfPropertyChange(() => SelectedKey);
                    NotifyOfPropertyChange(() => CanApplyPatches);
                    // The choice is pushed into the library's static key at once. The file itself
                    // changes only when ApplyPatches calls SetConsoleKey.
                    BorderlandsMTLibrary.Patches.MiscPatches.BLConsoleKey = value.ConsoleKey;
                }
            }
        }

        public bool ShowDefaultKeys
        {
            get { return _showDefaultKeys; }
            set
            {
                // Example: assigning true while IsCustomChecked is true still stores false. The
                // value always follows the custom checkbox.
                _showDefaultKeys = !IsCustomChecked;
                NotifyOfPropertyChange(() => ShowDefaultKeys);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public string CustomConsoleKey
        {
            get { return _customConsoleKey; }
            set
            {
                _customConsoleKey = value;
                NotifyOfPropertyChange(() => CustomConsoleKey);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool IsCustomChecked
        {
            get { return _isCustomChecked; }
            set
            {
                _isCustomChecked = value;
                // _isCustomChecked is assigned first because the ShowDefaultKeys setter reads
                // IsCustomChecked, not its own argument.
                ShowDefaultKeys = !value;
                NotifyOfPropertyChange(() => IsCustomChecked);
                NotifyOfPropertyChange(() => CanApplyPatches);
                // Unchecking custom mode falls back to the first listed key. If ConKey is still
                // empty, this throws.
                if (!value) SelectedKey = ConKey[0];
            }
        }

        public bool CbArrayLimit
        {
            get { return _cbArrayLimit; }
            set
            {
                _cbArrayLimit = value;
                NotifyOfPropertyChange(() => CbArrayLimit);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool CbWeaponSanityStatus
        {
            get { return _cbWeaponSanityStatus; }
            set
            {
                _cbWeaponSanityStatus = value;
                NotifyOfPropertyChange(() => CbWeaponSanityStatus);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool CbItemSanityStatus
        {
            get { return _cbItemSanityStatus; }
            set
            {
                _cbItemSanityStatus = value;
                NotifyOfPropertyChange(() => CbItemSanityStatus);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int UIMaxLevel
        {
            get => _uiMaxLevel;
            // The incoming value is only compared for the early return. The stored cap comes from
            // the unlock flag and the game version: 255 when unlocked, otherwise 90 from V1_8_4
            // on and 92 below it.
            set
            {
                // Only a value different from the current cap gets past this guard. Example:
                // GetMaxLevel assigns 255 while the flag is still false, so the cap becomes 90 or
                // 92, and only the IsMaxLvLUnlocked assignment after it raises the cap to 255.
                if (value == UIMaxLevel)
                {
                    return;
                }

                if (IsMaxLvLUnlocked)
                {
                    _uiMaxLevel = 255;
                }
                else
                {
                    if (FileStreamHelper.CurrentVersionBL2 >= Bl2Versions.V1_8_4)
                    {
                        _uiMaxLevel = 90;
                    }
                    else
                    {
                        _uiMaxLevel = 92;
                    }
                }
                NotifyOfPropertyChange(() => UIMaxLevel);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int UIMaxBackpack
        {
            get => _uiMaxBackpack;
            set
            {
                // As with UIMaxLevel, the incoming value is only used for this guard. The stored
                // cap is 100000 or 255, depending on IsMaxBackpackUnlocked.
                if (value == UIMaxBackpack)
                {
                    return;
                }

                if (IsMaxBackpackUnlocked)
                {
                    _uiMaxBackpack = 100000;
                }
                else
                {
                    _uiMaxBackpack = 255;
                }
                NotifyOfPropertyChange(() => UIMaxBackpack);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool IsMaxLvLUnlocked
        {
            get { return _isMaxLvLUnlocked; }
            set
            {
                if (value == IsMaxLvLUnlocked)
                {
                    return;
                }

                _isMaxLvLUnlocked = value;
                // The field is written directly rather than through UIMaxLevel, so its value guard
                // and version check are bypassed.
                if (IsMaxLvLUnlocked)
                {
                    _uiMaxLevel = 255;
                }
                else
                {
                    // Locking again sets 92 on every version. Only the UIMaxLevel setter picks 90
                    // from V1_8_4 on.
                    _uiMaxLevel = 92;
                }
                NotifyOfPropertyChange(() => UIMaxLevel);
                NotifyOfPropertyChange(() => IsMaxLvLUnlocked);
                NotifyOfPropertyChange(() => CanApplyPatches);
                // Persisting the flag lets the field initializers start the next session with the
                // matching cap.
                Properties.Settings.Default.UnlockedMaxLevel = value;
                Properties.Settings.Default.Save();
            }
        }
        public bool IsMaxBackpackUnlocked
        {
            get { return _isMaxBackpackUnlocked; }
            set
            {
                if (value == IsMaxBackpackUnlocked)
                {
                    return;
                }

                _isMaxBackpackUnlocked = value;
                // Like the level flag, this writes the backing field and raises UIMaxBackpack
                // itself, so the UI range changes at once.
                if (IsMaxBackpackUnlocked)
                {
                    _uiMaxBackpack = 100000;
                }
                else
                {
                    _uiMaxBackpack = 255;
                }
                NotifyOfPropertyChange(() => UIMaxBackpack);
                NotifyOfPropertyChange(() => IsMaxBackpackUnlocked);
                NotifyOfPropertyChange(() => CanApplyPatches);
                // Saved so the next session starts with the 100000 cap if the user unlocked it.
                Properties.Settings.Default.UnlockedMaxBackpack = value;
                Properties.Settings.Default.Save();
            }
        }

        public int VaultSpace
        {
            get => _vaultSpace;
            set
            {
                _vaultSpace = value;
                NotifyOfPropertyChange(() => VaultSpace);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int VaultSpaceTrigger
        {
            get => _vaultSpaceTrigger;
            set
            {
                _vaultSpaceTrigger = value;
                NotifyOfPropertyChange(() => VaultSpaceTrigger);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int BackpackSpace
        {
            get => _backpackSpace;
            set
            {
                _backpackSpace = value;
                NotifyOfPropertyChange(() => BackpackSpace);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int BackpackTrigger
        {
            get => _backpackTrigger;
            set
            {
                _backpackTrigger = value;
                NotifyOfPropertyChange(() => BackpackTrigger);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int MaxCash
        {
            get => _maxCash;
            set
            {
                _maxCash = value;
                NotifyOfPropertyChange(() => MaxCash);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int MaxEridium
        {
            get => _maxEridium;
            set
            {
                _maxEridium = value;
                NotifyOfPropertyChange(() => MaxEridium);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int MaxSeraph
        {
            get => _maxSeraph;
            set
            {
                _maxSeraph = value;
                NotifyOfPropertyChange(() => MaxSeraph);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int MaxTorgue
        {
            get => _maxTorgue;
            set
            {
                _maxTorgue = value;
                NotifyOfPropertyChange(() => MaxTorgue);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int MaxMoonstone
        {
            get => _maxMoonstone;
            set
            {
                _maxMoonstone = value;
                NotifyOfPropertyChange(() => MaxMoonstone);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public int MaxLevel
        {
            get => _maxLevel;
            set
            {
                _maxLevel = value;
                NotifyOfPropertyChange(() => MaxLevel);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public bool CbConsoleStatus
        {
            get { return _cbConsoleStatus; }
            set
            {
                _cbConsoleStatus = value;
                NotifyOfPropertyChange(() => CbConsoleStatus);
                NotifyOfPropertyChange(() => CanApplyPatches);
            }
        }

        public string AutoexecButtonText
        {
            get { return _autoexecButtonText; }
            set
            {
                _autoexecButtonText = value;
                NotifyOfPropertyChange(() => AutoexecButtonText);
            }
        }

        public bool CbAutoexecFastMode
        {
            get { return _cbAutoexecFastMode; }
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

        public string TbAutoexecOnline
        {
            get { return _tbAutoexecOnline; }
            set
            {
                _tbAutoexecOnline = value;
                // The field is set before filtering because FilterOnline reads TbAutoexecOnline.
                // The folder is listed again on every assignment.
                FilterOnline();
                NotifyOfPropertyChange(() => TbAutoexecOnline);
            }
        }

        public string TbAutoexecOffline
        {
            get { return _tbAutoexecOffline; }
            set
            {
                _tbAutoexecOffline = value;
                // Same order as the online box: store the text first, then rebuild
                // OfflinePatchCollection from it.
                FilterOffline();
                NotifyOfPropertyChange(() => TbAutoexecOffline);
            }
        }

        public List<string> OnlinePatchCollection
        {
            get { return _onlinePatchCollection; }
            set
            {
                _onlinePatchCollection = value;
                NotifyOfPropertyChange(() => OnlinePatchCollection);
            }
        }

        public List<string> OfflinePatchCollection
        {
            get { return _offlinePatchCollection; }
            set
            {
                _offlinePatchCollection = value;
                NotifyOfPropertyChange(() => OfflinePatchCollection);
            }
        }

        public bool CbFastModeDisableMovies
        {
            get { return _cbfastModeDisableMovies; }
            set
            {
                _cbfastModeDisableMovies = value;
                // Every assignment rewrites WillowEngine.ini at once, including the one
                // CheckStartupMovies makes during the background load.
                ToggleStartupMovies();
                NotifyOfPropertyChange(() => CbFastModeDisableMovies);
            }
        }

        public Bl2ViewModel(ShellViewModel shellViewModel)
        {
            _shellViewModel = shellViewModel;
            // Progress<int> is built here on the UI thread, so reports from the worker update the
            // dialog's progress bar on that thread.
            progress = new Progress<int>(i => { ld.progressBarLoadingDialog.Value = i; });
            ld.Owner = Window.GetWindow(Application.Current.MainWindow);
            ld.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ld.Show();
            // The main window stays disabled until Bw_RunWorkerCompleted enables it again, even
            // when the load fails.
            Application.Current.MainWindow.IsEnabled = false;
            // The handler is attached before SelectedGame is assigned, so a change event raised by
            // that assignment already clears the cached addresses.
            FileStreamHelper.OnSelectedGameChanged += FileStreamHelper_OnSelectedGameChanged;
            FileStreamHelper.SelectedGame = BorderlandsMTLibrary.Games.GamesEnum.Bl2;
            Deactivated += Bl2ViewModel_Deactivated;
            // The worker runs the whole file read off the UI thread. Steps that touch the view go
            // through the dispatcher.
            bw.DoWork += Bw_DoWork;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            bw.RunWorkerAsync();
        }

        private Task Bl2ViewModel_Deactivated(object sender, DeactivationEventArgs e)
        {
            // The worker is disposed on any deactivation, but the game-change handler is only
            // detached when the screen is actually closed.
            bw.Dispose();
            if (e.WasClosed) FileStreamHelper.OnSelectedGameChanged -= FileStreamHelper_OnSelectedGameChanged;
            return Task.CompletedTask;
        }

        private void FileStreamHelper_OnSelectedGameChanged(object source, BorderlandsMTLibrary.GameInfoChangedEventArgs e)
        {
            // A fresh collection means addresses found for the previous game are not reused by
            // later scans.
            PatternScanHelper.addressCollection = new BorderlandsMTLibrary.Classes.AddressCollection();
        }

        public Progress<int> progress;
        public LoadingDialog ld = new LoadingDialog();
        public Stopwatch sw = new Stopwatch();
        public BackgroundWorker bw = new BackgroundWorker();

        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs after the worker finishes, whether or not the load failed, so the dialog
            // always closes and the window is re-enabled.
            ld.Close();
            Application.Current.MainWindow.IsEnabled = true;
            if (e.Error != null)
            {
                // GetBaseException unwraps the AggregateException that Task.Wait adds in
                // Bw_DoWork, so the message shown is the one the failing step threw.
                MessageBox.Show(e.Error.GetBaseException().Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The prompt only appears when GetConsoleStatus found the console unpatched.
            if (StartupConsolePatch) return;
            if (MessageBox.Show("Would you like to apply the Console-Patch now?", "Console Patch is not applied!",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                // Declining sets both the baseline and the checkbox to false. They stay equal, so
                // declining does not count as a pending change.
                StartupConsolePatch = false;
                CbConsoleStatus = false;
                return;
            }

            MiscPatches.PatchSetCommand(PatternScanHelper.addressCollection.SetAddress);
            MiscPatches.PatchSayCommand(PatternScanHelper.addressCollection.SayAddress);
            // Baseline and checkbox are both set to true, so this patch is not reported as pending
            // and ApplyPatches will not write it again.
            StartupConsolePatch = true;
            CbConsoleStatus = true;
            // The backup runs after the console patch. The records it saves cover the array limit,
            // item sanity and level bytes, not the console bytes.
            CreateBackup();
            // Only a null or empty key gets the F6 default. The "Undefine" text that GetConsoleKey
            // handles is not empty, so it skips this branch.
            if (string.IsNullOrEmpty(MiscPatches.GetConsoleKey()))
            {
                MiscPatches.SetConsoleKey("F6");
                StartupConsoleKey = "F6";
                MiscPatches.BLConsoleKey = "F6";
                // First throws if the key list has no F6 entry. This is the only place that picks
                // the key by that exact text.
                SelectedKey = ConKey.First(x => x.ConsoleKey == "F6");
                MessageBox.Show(
                    "Applied Console-Patch and set the ConsoleKey to \"F6\"!\n" +
                    "If you do not want to apply any other patches, you can now close this application!",
                    "Applied Console-Patch!",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            MessageBox.Show("Applied Console-Patch!\nIf you do not want to apply any other patches, you can now close this application!",
                "Success!",
                MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// No step awaits anything, so this runs synchronously on the worker thread. The progress
        /// values run from 1 to 12, with 10 and 11 after the autoexec and startup movie reads.
        /// </summary>
        private async Task GetPatchStatus(IProgress<int> progress)
        {
            // The steps run in a fixed order. GetConsoleStatus uses addresses from
            // addressCollection, GetCustomPatchValues needs the attached view, and GetOnlineBackup
            // goes last so Bw_DoWork can see whether it set patchBackups.
            FileStreamHelper.SelectedGame = BorderlandsMTLibrary.Games.GamesEnum.Bl2;
            var i = 1;
            // Each reader except GetConsoleKey catches its own errors and hides its section. An
            // exception from GetConsoleKey, CheckAutoexecInstall or CheckStartupMovies stops the
            // remaining steps and reaches the completion handler as e.Error.
            GetConsoleStatus();
            progress.Report(i++);
            GetMaxLevel();
            progress.Report(i++);
            GetCurrencies();
            progress.Report(i++);
            GetBackpack();
            progress.Report(i++);
            GetVault();
            progress.Report(i++);
            GetConsoleKey();
            progress.Report(i++);
            GetArrayLimitStatus();
            progress.Report(i++);
            GetWeaponSanityStatus();
            progress.Report(i++);
            GetItemSanityStatus();
            progress.Report(i++);
            CheckAutoexecInstall();
            progress.Report(i++);
            CheckStartupMovies();
            progress.Report(i++);
            GetCustomPatchValues();
            progress.Report(i++);
            GetOnlineBackup();
        }

        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            FileStreamHelper.SelectedGame = BorderlandsMTLibrary.Games.GamesEnum.Bl2;
            // GetPatchStatus never awaits, so Wait returns once it has run. Any exception comes
            // out wrapped in an AggregateException.
            GetPatchStatus(progress).Wait();
            // The locally stored backups are loaded only when GetOnlineBackup fetched none.
            patchBackups = patchBackups ?? new PatchBackups(FileStreamHelper.BL2Version.ToString())
                .GetBackups(BorderlandsMTLibrary.Games.GamesEnum.Bl2);
            // The handler is detached so that UndoAll, which attaches it again before rerunning
            // the worker, does not run the load twice.
            bw.DoWork -= Bw_DoWork;
        }

        private void CheckStartupMovies()
        {
            var myDocuments =
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(myDocuments, "My Games", "Borderlands 2", "WillowGame", "Config", "WillowEngine.ini");
            // ReadAllLines throws if the ini file is missing, and that aborts the rest of the
            // load.
            string[] lines = File.ReadAllLines(path);
            // The checkbox is only ever set to true here. If no StartupMovies line ends with one
            // of these names, it keeps its current value.
            foreach (var line in lines)
                if (line.StartsWith("StartupMovies=", StringComparison.OrdinalIgnoreCase))
                    if (line.EndsWith(";2K_logo", StringComparison.OrdinalIgnoreCase) 
                        || line.EndsWith(";Gearbox_logo", StringComparison.OrdinalIgnoreCase)
                        || line.EndsWith(";NVidia", StringComparison.OrdinalIgnoreCase)
                        || line.EndsWith(";Loading", StringComparison.OrdinalIgnoreCase))
                        CbFastModeDisableMovies = true;
        }

        private void ToggleStartupMovies()
        {
            var myDocuments =
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(myDocuments, "My Games", "Borderlands 2", "WillowGame", "Config", "WillowEngine.ini");
            // Two copies are read: one to scan and one to edit by index. lineCounter must advance
            // on every line so the indices stay aligned.
            var lines = File.ReadAllLines(path);
            var withReplacements = File.ReadAllLines(path);
            var lineCounter = 0;
            foreach (var line in lines)
            {
                if (line.StartsWith("StartupMovies=", StringComparison.OrdinalIgnoreCase))
                {
                    if (CbFastModeDisableMovies)
                    {
                        // A line that is exactly "StartupMovies=" has nothing after the prefix
                        // and becomes "StartupMovies=;".
                        if (!line.Substring("StartupMovies=".Length).StartsWith(";"))
                        {
                            // Example: "StartupMovies=2K_logo" becomes "StartupMovies=;2K_logo". A
                            // value that already starts with ";" is left as is.
                            withReplacements[lineCounter] = "StartupMovies=;" + line.Substring("StartupMovies=".Length);
                        }
                    }
                    else
                    {
                        if (line.Substring("StartupMovies=".Length).StartsWith(";"))
                        {
                            // The reverse step removes exactly one leading ";". Example:
                            // "StartupMovies=;2K_logo" becomes "StartupMovies=2K_logo".
                            withReplacements[lineCounter] = "StartupMovies=" + line.Substring("StartupMovies=".Length + 1);
                        }
                    }
                }
                else if (line.All(x => char.IsLetter(x) || x == '='))
                {
                    // ignored
                }

                lineCounter += 1;
            }

            // The whole file is written back even when no line changed.
            File.WriteAllLines(path, withReplacements);
        }

        private void CheckAutoexecInstall()
        {
            // The executable's file name is swapped for a relative plugin path, giving a Plugins
            // folder next to the executable.
            if (File.Exists(FileStreamHelper.Bl2Path.Replace("Borderlands2.exe","Plugins/autoexec.dll")))
                AutoexecButtonText = "Uninstall";
            else
                AutoexecButtonText = "Install";
            // Reading the config assigns the two text boxes, which runs FilterOnline and
            // FilterOffline as a side effect.
            ReadAutoexecConfig();
        }

        public void FilterOnline()
        {
            // Removing the Win32 folder and executable name leaves the folder one level above
            // Win32. The replace is case-sensitive, so it only works when the path ends in exactly
            // that text.
            var filePaths = Directory
                .EnumerateFiles(FileStreamHelper.Bl2Path.Replace(@"Win32\Borderlands2.exe", "")).ToList();
            List<string> fileNames = new List<string>();
            foreach (var filePath in filePaths)
            {
                fileNames.Add(filePath.Substring(filePath.LastIndexOf('\\') + 1));
            }

            // Only bare file names are matched, with a case-sensitive Contains. Empty text matches
            // every file in the folder.
            OnlinePatchCollection = fileNames.Where(file => file.Contains(TbAutoexecOnline)).ToList();
        }
        public void FilterOffline()
        {
            var filePaths = Directory
                .EnumerateFiles(FileStreamHelper.Bl2Path.Replace(@"Win32\Borderlands2.exe", "")).ToList();
            List<string> fileNames = new List<string>();
            foreach (var filePath in filePaths)
            {
                fileNames.Add(filePath.Substring(filePath.LastIndexOf('\\') + 1));
            }

            OfflinePatchCollection = fileNames.Where(file => file.Contains(TbAutoexecOffline)).ToList();
        }

        private void ReadAutoexecConfig()
        {
            // autoexec.txt is looked for in the same folder the filters list.
            var autoexecPath = FileStreamHelper.Bl2Path.Replace(@"Win32\Borderlands2.exe", "") + "autoexec.txt";
            var filePaths = Directory
                .EnumerateFiles(FileStreamHelper.Bl2Path.Replace(@"Win32\Borderlands2.exe", "")).ToList();
            if (File.Exists(autoexecPath))
            {
                var lines = File.ReadAllLines(autoexecPath);
                // Every line is checked against all four keys, so when a key appears twice the
                // later line wins.
                foreach (var line in lines)
                {
                    if (line.StartsWith("Online=exec ", StringComparison.OrdinalIgnoreCase))
                        TbAutoexecOnline = line.Substring("Online=exec ".Length);
                    if (line.StartsWith("Offline=exec ", StringComparison.OrdinalIgnoreCase))
                        TbAutoexecOffline = line.Substring("Offline=exec ".Length);
                    if (line.StartsWith("Fastmode=", StringComparison.OrdinalIgnoreCase))
                    {
                        // A value that does not parse, such as "yes", leaves fastMode false and
                        // unticks the box.
                        bool.TryParse(line.Substring("Fastmode=".Length), out var fastMode);
                        CbAutoexecFastMode = fastMode;
                    }
                    if (line.StartsWith("ForceOfflineHotfixes=", StringComparison.OrdinalIgnoreCase))
                    {
                        bool.TryParse(line.Substring("ForceOfflineHotfixes=".Length), out var forceOfflineHotfixes);
                        CbForceOfflineHotfixes = forceOfflineHotfixes;
                    }
                }
            }
        }

        private void GetCustomPatchValues()
        {
            // The earlier scan's entry is replaced, inserted at index 0 so this entry comes first
            // in the list. Only entries marked BL2 are read and turned into view elements.
            CustomPatchHelper.PatchItems.RemoveAll(x => x.Game == "BL2" && x.PatchName == "Disable BL3 Ads");
            CustomPatchHelper.PatchItems.Insert(0, new CustomPatchItem()
            {
                Address = PatternScanHelper.Find(GeneralScanPatterns.BL3Ads, 60, false),
                Offset = 60,
                DisabledValue = 0x01,
                EnabledValue = 0x19,
                Game = "BL2",
                PatchName = "Disable BL3 Ads",
                ToolTipText = "Disables the Mainmenu Ads for Borderlands 3!",
                PatchSignatureWildcard = GeneralScanPatterns.BL3Ads,
                UiElement = BorderlandsMTLibrary.Enums.CustomPatchUiElement.CheckBox,
                ValueName = "Disable Ads"
            });
            foreach (var item in CustomPatchHelper.PatchItems)
            {
                // Reading fills each entry's current state from the file. Entries for other games
                // in the shared list are left untouched.
                if (item.Game == "BL2") item.ReadCustomPatch();
            }
            Bl2View bl2View = (Bl2View) GetView();
            // The view builds its controls from the updated list, so this step must come after the
            // reads above.
            bl2View.CreateCustomPatchElements();
        }

        public void GetMaxLevel()
        {
            try
            {
                // GetLevelInfo runs first so that PlayerLevel.MaxLevel holds this file's value
                // when it is read.
                LevelPatch.GetLevelInfo();
                MaxLevel = PlayerLevel.MaxLevel;
                StartupMaxLevel = MaxLevel;
                // This counts as unlocked above 92 on any version, or above 90 from V1_8_4 on,
                // where the locked cap is 90.
                if (MaxLevel > 92 || (FileStreamHelper.CurrentVersionBL2 >= Bl2Versions.V1_8_4 && MaxLevel > 90))
                {
                    // Assigning 255 while the flag is false stores the locked cap. The flag
                    // assignment on the next line then lifts the cap to 255 and saves the setting.
                    UIMaxLevel = 255;
                    IsMaxLvLUnlocked = true;
                }
            }
            catch (Exception)
            {
                // This runs on the worker thread, so the expander is hidden through the
                // dispatcher. The bound values keep whatever they held before the failure.
                Bl2View bl2View = (Bl2View)GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.MaxLevelExpander.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetCurrencies()
        {
            try
            {
                // All four values are read before any baseline is set. The baselines are only
                // written when every read succeeded.
                MaxCash = Bl2Currencies.GetCurrency(Currencies.Targets.Cash);
                MaxEridium = Bl2Currencies.GetCurrency(Currencies.Targets.Eridium);
                MaxSeraph = Bl2Currencies.GetCurrency(Currencies.Targets.Seraph);
                MaxTorgue = Bl2Currencies.GetCurrency(Currencies.Targets.Torgue);
                StartupCash = MaxCash;
                StartupEridium = MaxEridium;
                StartupSeraph = MaxSeraph;
                StartupTorgue = MaxTorgue;
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View)GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.CurrencyExpander.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetBackpack()
        {
            try
            {
                // Space and trigger are read from the same pattern match, at offsets 12 and 8.
                // ApplyPatches writes them back through the match at offset 0.
                BackpackSpace = Backpack.GetBackpackInfo(
                    PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 12, false), 4);
                BackpackTrigger = Backpack.GetBackpackInfo(
                    PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 8, false), 1);
                StartupBackpackSpace = BackpackSpace;
                StartupBackpackTrigger = BackpackTrigger;
                // Space above 255 counts as unlocked. As with the level, the flag assignment is
                // what raises UIMaxBackpack to 100000 when the flag was off.
                if (BackpackSpace > 255)
                {
                    UIMaxBackpack = 100000;
                    IsMaxBackpackUnlocked = true;
                }
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View) GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.BackpackExpander.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetVault()
        {
            try
            {
                // The vault values come from the same pattern as the backpack, at offsets 46 and
                // 42. Unlike the backpack, no cap is adjusted here.
                VaultSpace = Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 46, false), 1);
                VaultSpaceTrigger =
                    Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 42, false),
                        1);
                StartupVaultSpace = VaultSpace;
                StartupVaultSpaceTrigger = VaultSpaceTrigger;
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View) GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.VaultExpander.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetConsoleStatus()
        {
            try
            {
                byte[] compareSay;
                int statusSet =
                    MiscPatches.GetSetCommandPatchStatus(PatternScanHelper.addressCollection.SetAddress);
                // leaveOpen is true, so disposing the reader does not close the shared stream from
                // FileStreamHelper.
                using (BinaryReader reader = new BinaryReader
                    (FileStreamHelper.GetMemoryStream(), Encoding.UTF8, true))
                {
                    reader.BaseStream.Position = PatternScanHelper.addressCollection.SayAddress;
                    compareSay = reader.ReadBytes(6);
                }

                // The console counts as patched only when the set status is not 0xC0 and all six
                // bytes at SayAddress are zero. Checkbox and baseline get the same result, so
                // nothing is pending.
                CbConsoleStatus = ((statusSet != 0xC0) && compareSay.SequenceEqual(new byte[6]));
                StartupConsolePatch = ((statusSet != 0xC0) && compareSay.SequenceEqual(new byte[6]));
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View) GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.ConsoleAndSetExpander.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetArrayLimitStatus()
        {
            try
            {
                // Both addresses are stored in ArrayLimitPatch before ReadArrayLimitStatus is
                // called.
                ArrayLimitPatch.ArrayLimitAddress = PatternScanHelper.Find(GeneralScanPatterns.ArrayLimitPattern, -1, false);
                // Versions below V1_5_0 match the exact message pattern. Later versions use the
                // wildcard pattern with offset 7, the same pair that CreateBackup records.
                if (FileStreamHelper.CurrentVersionBL2 < Bl2Versions.V1_5_0)
                {
                    ArrayLimitPatch.ArrayLimitMessageAddress =
                        PatternScanHelper.Find(BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.ArrayLimitConsoleMessagePattern, -1,
                            false);
                }
                else
                {
                    ArrayLimitPatch.ArrayLimitMessageAddress =
                        PatternScanHelper.Find(BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.ArrayLimitConsoleMessagePatternWildCard, 7,
                            false);
                }

                int arrayLimitStatus = ArrayLimitPatch.ReadArrayLimitStatus();
                // Only the byte 0x75 ticks the box. Any other value reads as unpatched.
                CbArrayLimit = arrayLimitStatus == 0x75;
                StartupArrayPatch = CbArrayLimit;
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View) GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.ArrayLimitExpander.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetWeaponSanityStatus()
        {
            try
            {
                // The baseline is set first and the checkbox copies it, so a successful read never
                // leaves a pending change.
                StartupWeaponSanityPatch = SanityCheckPatch.WeaponSanityStatus();
                CbWeaponSanityStatus = StartupWeaponSanityPatch;
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View) GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    // On failure only the checkbox is hidden. Both values keep their defaults and
                    // stay equal.
                    bl2View.CbWeaponSanityStatus.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetItemSanityStatus()
        {
            try
            {
                // Same pattern as the weapon check, in the other order. Both end up holding the
                // value read from the file.
                CbItemSanityStatus = SanityCheckPatch.ItemSanityStatus();
                StartupItemSanityPatch = CbItemSanityStatus;
            }
            catch (Exception)
            {
                Bl2View bl2View = (Bl2View) GetView();
                Application.Current.Dispatcher.Invoke(delegate
                {
                    bl2View.CbItemSanityStatus.Visibility = Visibility.Collapsed;
                });
            }
        }

        public void GetConsoleKey()
        {
            try
            {
                // The list is set to null first, so the bound selection is cleared. SelectedKey's
                // null guard keeps the old key until the new one is chosen below.
                ConKey = null;
                ConKey = new BindableCollection<ConsoleKeyModel>();
                ConKey.AddRange(ConsoleKeyModel.GetAllPossibleKeys());
                var readConsoleKey = MiscPatches.GetConsoleKey();
                // A key that is not in the list (one the custom-key box wrote, say) falls back to
                // the first entry as well.
                if (readConsoleKey == "Undefine")
                    SelectedKey = ConKey[0];
                else
                    SelectedKey = ConKey.Where(x => x.ConsoleKey == readConsoleKey).FirstOrDefault() ?? ConKey[0];
                // The raw text read from the file becomes the baseline. Example: it reads
                // "Undefine" while the first entry holds a different key, so CanApplyPatches is
                // true straight after loading.
                StartupConsoleKey = readConsoleKey;
            }
            catch (Exception)
            {
                // Unlike the other readers, failures are rethrown here. They end the load and show
                // up as the error message.
                throw;
            }
        }

        public void UndoAll()
        {
            // Nothing is written while the game file is in use. The user only gets a message box.
            if (!FileStreamHelper.IsFileInUse())
            {
                MiscPatches.RestoreSetCommand(PatternScanHelper.addressCollection.SetAddress);
                MiscPatches.RestoreSayCommand(PatternScanHelper.addressCollection.SayAddress);
                ArrayLimitPatch.RestoreArrayLimit();
                SanityCheckPatch.DisableWeaponBypass();
                // The item bypass is undone with the "ItemSanityCheck" backup record when
                // patchBackups holds one, otherwise with null.
                SanityCheckPatch.DisableItemBypass(patchBackups?.Patches
                    ?.Where(x => x.Name == "ItemSanityCheck").FirstOrDefault());
                // Currencies are reset to fixed values, in the same argument order ApplyPatches
                // uses: cash, eridium, seraph, torgue.
                CurrencyPatch.SetBl2Currencies(Bl2Currencies.LastAddress, 99999999, 500, 999, 999);
                if (FileStreamHelper.CurrentVersionBL2 < Bl2Versions.V1_5_0)
                {
                    PlayerLevel.RemoveLevelPatch(
                        PatternScanHelper.Find(
                            BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheck1Pattern,
                            -1, false),
                        PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11, false),
                        PatternScanHelper.Find(
                            BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheckEnemyScalingPattern, 11,
                            false), null);
                }
                else
                {
                    int level1Pattern =
                        PatternScanHelper.Find(
                            BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheck1PatternWildcard,
                            14, false);
                    // A result of 0 is taken as no match, and the DLC wildcard is tried at offset
                    // 21. ApplyPatches uses the same fallback.
                    if (level1Pattern == 0)
                    {
                        level1Pattern =
                            PatternScanHelper.Find(
                                BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheck1PatternDLCWildcard,
                                21, false);
                    }

                    int level2Pattern =
                        PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern,
                            13, false);
                    int enemyScalingPattern =
                        PatternScanHelper.Find(
                            BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns
                                .LevelCheckEnemyScalingPatternWildcard, 7, false);
                    // From V1_5_0 on, the "MaxLevel" backup record is passed in when present. The
                    // older branch above passes null.
                    PlayerLevel.RemoveLevelPatch(level1Pattern, level2Pattern, enemyScalingPattern,
                        patchBackups?.Patches?.Where(x => x.Name == "MaxLevel").FirstOrDefault());
                }

                // Backpack space and trigger are reset to 39 and 39, and the vault to 24 and 24,
                // using the same pattern match ApplyPatches writes through.
                BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0, false), 39, 39);
                BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0, false), 24,
                    24);

                // The load runs again so every baseline matches the restored file. Because the
                // console patch was just restored, its completion handler asks again whether to
                // apply it.
                bw.DoWork += Bw_DoWork;
                bw.RunWorkerAsync();

                NotifyOfPropertyChange(() => CanApplyPatches);
            }
            else
            {
                MessageBox.Show(
                    "Looks like your game is still opened!\n" +
                    "Make sure to close the game/kill any remaining Borderlands-Process via Task Manager");
            }
        }


        /// <summary>
        /// By Caliburn.Micro's Can-prefix convention, this property enables the ApplyPatches
        /// action. That is why nearly every setter raises it.
        /// </summary>
        public bool CanApplyPatches
        {
            get
            {
                try
                {
                    // Example: before the load, all booleans are false, so each pair is equal and
                    // evaluation reaches SelectedKey.ConsoleKey. SelectedKey is still null, so the
                    // catch returns false.
                    return StartupConsolePatch != CbConsoleStatus
                           || StartupArrayPatch != CbArrayLimit
                           || StartupWeaponSanityPatch != CbWeaponSanityStatus
                           || StartupItemSanityPatch != CbItemSanityStatus
                           || (!IsCustomChecked && StartupConsoleKey != SelectedKey.ConsoleKey)
                           || (IsCustomChecked && StartupConsoleKey != CustomConsoleKey)
                           || (StartupCash != MaxCash || StartupEridium != MaxEridium ||
                               StartupSeraph != MaxSeraph ||
                               StartupTorgue != MaxTorgue || StartupMaxLevel != MaxLevel
                               || StartupBackpackSpace != BackpackSpace || StartupBackpackTrigger != BackpackTrigger ||
                               StartupVaultSpace != VaultSpace || StartupVaultSpaceTrigger != VaultSpaceTrigger);
                }
                catch (NullReferenceException)
                {
                    return false;
                }
            }
        }

        public void ApplyPatches()
        {
            if (!FileStreamHelper.IsFileInUse())
            {
                var appliedPatchesCount = 0;
                // The ".bk" path swaps the extension of the executable path, so "Borderlands2.exe"
                // becomes "Borderlands2.bk". The prompt only shows when that file is missing.
                if (!File.Exists(FileStreamHelper.Bl2Path.Replace(".exe", ".bk")))
                {
                    if (MessageBox.Show("Would you like to create a backup before applying?", "No backup found!",
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        BackupRestoreHelper.CreateFileBackup(FileStreamHelper.Bl2Path);
                        // The shell is told to re-read Bl2Path after the backup file is created.
                        _shellViewModel.NotifyOfPropertyChange(() => _shellViewModel.Bl2Path);
                    }
                }
                // Each block below writes only when the checkbox differs from its baseline, then
                // copies the checkbox into the baseline so the change is not applied twice.
                if (StartupConsolePatch != CbConsoleStatus)
                {
                    if (CbConsoleStatus)
                    {
                        MiscPatches.PatchSetCommand(PatternScanHelper.addressCollection.SetAddress);
                        MiscPatches.PatchSayCommand(PatternScanHelper.addressCollection.SayAddress);
                    }
                    else
                    {
                        MiscPatches.RestoreSetCommand(PatternScanHelper.addressCollection.SetAddress);
                        MiscPatches.RestoreSayCommand(PatternScanHelper.addressCollection.SayAddress);
                    }

                    StartupConsolePatch = CbConsoleStatus;
                    appliedPatchesCount += 1;
                }

                if (StartupArrayPatch != CbArrayLimit)
                {
                    if (CbArrayLimit)
                    {
                        ArrayLimitPatch.SetArrayLimit();
                    }
                    else
                    {
                        ArrayLimitPatch.RestoreArrayLimit();
                    }

                    StartupArrayPatch = CbArrayLimit;
                    appliedPatchesCount += 1;
                }

                if (StartupWeaponSanityPatch != CbWeaponSanityStatus)
                {
                    if (CbWeaponSanityStatus)
                    {
                        SanityCheckPatch.EnableWeaponBypass();
                    }
                    else
                    {
                        SanityCheckPatch.DisableWeaponBypass();
                    }

                    StartupWeaponSanityPatch = CbWeaponSanityStatus;
                    appliedPatchesCount += 1;
                }

                if (StartupItemSanityPatch != CbItemSanityStatus)
                {
                    if (CbItemSanityStatus)
                    {
                        SanityCheckPatch.EnableItemBypass();
                    }
                    else
                    {
                        // Undoing the item bypass passes the "ItemSanityCheck" backup record when
                        // patchBackups holds one, the same lookup UndoAll uses.
                        SanityCheckPatch.DisableItemBypass(patchBackups?.Patches
                            ?.Where(x => x.Name == "ItemSanityCheck").FirstOrDefault());
                    }
                    StartupItemSanityPatch = CbItemSanityStatus;
                    appliedPatchesCount += 1;
                }


                if (!IsCustomChecked && StartupConsoleKey != SelectedKey.ConsoleKey)
                {
                    // The baseline and count change only when SetConsoleKey reports success. A
                    // failed write stays pending, and CanApplyPatches stays true.
                    if (MiscPatches.SetConsoleKey(SelectedKey.ConsoleKey))
                    {
                        appliedPatchesCount += 1;
                        StartupConsoleKey = SelectedKey.ConsoleKey;
                    }
                }

                if (IsCustomChecked && StartupConsoleKey != CustomConsoleKey)
                {
                    // In custom mode the typed text is written as is. Only one of these two key
                    // blocks can run, since they test IsCustomChecked in opposite ways.
                    if (MiscPatches.SetConsoleKey(CustomConsoleKey))
                    {
                        appliedPatchesCount += 1;
                        StartupConsoleKey = CustomConsoleKey;
                    }
                }

                if (StartupCash != MaxCash || StartupEridium != MaxEridium || StartupSeraph != MaxSeraph ||
                    StartupTorgue != MaxTorgue)
                {
                    // All four currencies are written together, even if only one changed, and
                    // together they count as one patch. Example: changing cash and eridium and
                    // ticking the array limit shows "Applied 2 patch(es)".
                    CurrencyPatch.SetBl2Currencies(PatternScanHelper.addressCollection.CurrencyAddress, MaxCash, MaxEridium, MaxSeraph, MaxTorgue);
                    StartupCash = MaxCash;
                    StartupEridium = MaxEridium;
                    StartupSeraph = MaxSeraph;
                    StartupTorgue = MaxTorgue;
                    appliedPatchesCount += 1;
                }

                if (StartupMaxLevel != MaxLevel)
                {
                    // The offsets must match the ones used in UndoAll. Below V1_5_0 they are
                    // -1, 11 and 11 on the exact patterns; from V1_5_0 on they are 14 (or 21
                    // for DLC), 13 and 7 on the wildcard patterns.
                    if (FileStreamHelper.CurrentVersionBL2 < Bl2Versions.V1_5_0)
                    {
                        PlayerLevel.ApplyLevelPatch(
                            PatternScanHelper.Find(
                                BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheck1Pattern,
                                -1, false), PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11, false),
                            PatternScanHelper.Find(
                                BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheckEnemyScalingPattern, 11,
                                false), MaxLevel);
                    }
                    else
                    {
                        int level1Pattern =
                            PatternScanHelper.Find(
                                BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheck1PatternWildcard,
                                14, false);
                        if (level1Pattern == 0)
                        {
                            level1Pattern =
                                PatternScanHelper.Find(
                                    BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.LevelCheck1PatternDLCWildcard,
                                    21, false);
                        }
                        PlayerLevel.ApplyLevelPatch(level1Pattern,
                            PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 13, false),
                            PatternScanHelper.Find(
                                BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns
                                    .LevelCheckEnemyScalingPatternWildcard, 7, false), MaxLevel);
                    }

                    StartupMaxLevel = MaxLevel;
                    appliedPatchesCount += 1;
                }

                if (StartupBackpackSpace != BackpackSpace || StartupBackpackTrigger != BackpackTrigger)
                {
                    // Space and trigger are always written as a pair, and together they count as
                    // one patch. The vault block below works the same way.
                    BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0, false), BackpackSpace,
                        BackpackTrigger);
                    StartupBackpackSpace = BackpackSpace;
                    StartupBackpackTrigger = BackpackTrigger;
                    appliedPatchesCount += 1;
                }

                if (StartupVaultSpace != VaultSpace || StartupVaultSpaceTrigger != VaultSpaceTrigger)
                {
                    BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0, false), VaultSpace,
                        VaultSpaceTrigger);
                    StartupVaultSpace = VaultSpace;
                    StartupVaultSpaceTrigger = VaultSpaceTrigger;
                    appliedPatchesCount += 1;
                }

                if (appliedPatchesCount > 0)
                {
                    NotifyOfPropertyChange(() => CanApplyPatches);
                    MessageBox.Show($"Applied {appliedPatchesCount} patch(es)! Have fun!", "Applied Patches!",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // CanApplyPatches is raised on both paths so the button state follows the updated
                // baselines.
                NotifyOfPropertyChange(() => CanApplyPatches);
                MessageBox.Show("No changes were detected. No patches applied!", "No Patches applied!",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show(
                    "Looks like your game is still opened!\n" +
                    "Make sure to close the game/kill any remaining Borderlands-Process via Task Manager",
                    "Error!",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Stays null until GetOnlineBackup succeeds or Bw_DoWork loads the local backups. UndoAll
        /// and ApplyPatches use it with null-conditional access.
        /// </summary>
        private PatchBackups patchBackups;
        public bool GetOnlineBackup()
        {
            // The request is built from the current game version. A null result means no data, and
            // the field is left as it was.
            var apiCall = APIHelper.GetDataFromAPI<PatchBackups>($@"/version/getPatches/BL2-{FileStreamHelper.BL2Version}");
            if (apiCall != null)
            {
                foreach (var item in apiCall.Patches)
                {
                    // Each record name and the version pass through StringCoder.EncryptDecrypt
                    // before use. Lookups such as "ItemSanityCheck" match on the converted names.
                    item.Name = StringCoder.EncryptDecrypt(item.Name);
                }
                apiCall.Version = StringCoder.EncryptDecrypt(apiCall.Version);
                patchBackups = apiCall;
                return true;
            }
            return false;
        }

        public void CreateBackup()
        {
            // The local path runs only when the online fetch fails. It relies on patchBackups
            // already being set, which Bw_DoWork does before the completion handler calls this
            // method.
            if (!GetOnlineBackup())
            {
                if (!patchBackups.DoesBackupExist(BorderlandsMTLibrary.Games.GamesEnum.Bl2))
                {
                    // The array-limit record is found at offset 0 but stores Offset -1 and one
                    // original byte. The message record below works the same way with Offset 7.
                    patchBackups.Patches.Add(new Patch()
                    {
                        Address = PatternScanHelper.Find(GeneralScanPatterns.ArrayLimitPattern, 0, false),
                        Game = BorderlandsMTLibrary.Games.GamesEnum.Bl2,
                        Name = "ArrayLimit",
                        Offset = -1,
                        OriginalBytes = new byte[] { 0x7E }
                    });
                    patchBackups.Patches.Add(new Patch()
                    {
                        Address = PatternScanHelper.Find(BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns.ArrayLimitConsoleMessagePatternWildCard, 0, false),
                        Game = BorderlandsMTLibrary.Games.GamesEnum.Bl2,
                        Name = "ArrayLimitMessage",
                        Offset = 7,
                        OriginalBytes = new byte[] { 0x8C },
                    });
                    // The item sanity and level records take their original bytes from the
                    // library, as read from the file when this method runs.
                    patchBackups.Patches.Add(new Patch()
                    {
                        Name = "ItemSanityCheck",
                        OriginalBytes = SanityCheckPatch.GetItemSanityBytes(),
                        Game = BorderlandsMTLibrary.Games.GamesEnum.Bl2
                    });
                    patchBackups.Patches.Add(new Patch()
                    {
                        Name = "MaxLevel",
                        OriginalBytes = PlayerLevel.GetLevelBytes(),
                        Game = BorderlandsMTLibrary.Games.GamesEnum.Bl2
                    });
                    // The four records are saved once. Later calls find them through
                    // DoesBackupExist and reload them instead.
                    patchBackups.SaveBackups(BorderlandsMTLibrary.Games.GamesEnum.Bl2);
                }
                else
                {
                    patchBackups = patchBackups.GetBackups(BorderlandsMTLibrary.Games.GamesEnum.Bl2);
                }
            }
        }
    }
}
