using BorderlandsHexMultitool.Models;
using BorderlandsHexMultitool.Services;
using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using Caliburn.Micro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace BorderlandsHexMultitool.ViewModels
{
    public class ShellViewModel : Conductor<Object>
    {
        private string _windowTitle;
        private string _gameTitle;
        private string _bl2Path;
        private string _blTpsPath;
        private string _bl3Path;
        private Bl2ViewModel bl2ViewModel;
        private BlTpsViewModel tpsViewModel;
        private Bl3ViewModel bl3ViewModel;
        private string _version;
        private static double _progressBarValue { get; set; }
        public static double ProgressBarValue { get => _progressBarValue; set => _progressBarValue = value; }

        public static void UpdateProgress()
        {
            ProgressBarValue++;
        }
        public string WindowTitle { get => _windowTitle; set { _windowTitle = value;
                NotifyOfPropertyChange(() => WindowTitle);
            } }
        public ShellViewModel()
        {
            WindowTitle = "Borderlands Hex Multitool";
            Properties.Settings.Default.Upgrade();
            Bl2Path = Properties.Settings.Default.BL2Path;
            BlTpsPath = Properties.Settings.Default.BLTPSPath;
            Bl3Path = Properties.Settings.Default.BL3Path;

            GetCurrentVersion();
        }

        public string Version { get => _version; set { _version = value; NotifyOfPropertyChange(() => Version); } }
        public string GameTitle { get => _gameTitle; set => _gameTitle = value; }
        public string Bl2Path
        {
            get => _bl2Path;
            set
            {
                if (!Bootstrapper.CommandLineArguments.Exists(arg => arg.StartsWith("-bl2=")))
                {
                    Properties.Settings.Default.BL2Path = value;
                    FileStreamHelper.Bl2Path = value;
                    _bl2Path = value;
                }
                else
                {
                    var toRemove = new List<string>();

                    foreach (var arg in Bootstrapper.CommandLineArguments)
                    {
                        if (arg.StartsWith("-bl2="))
                        {
                            var path = arg.Replace("-bl2=", "");
                            Properties.Settings.Default.BL2Path = path;
                            FileStreamHelper.Bl2Path = path;
                            _bl2Path = path;

                            toRemove.Add(arg);
                        }
                    }
                    foreach (var arg in toRemove)
                    {
                        Bootstrapper.CommandLineArguments.Remove(arg);
                    }
                    
                }
                Properties.Settings.Default.Save();
                NotifyOfPropertyChange(() => Bl2Path);
                NotifyOfPropertyChange(() => CanBl2View);
            }
        }
        public string BlTpsPath
        {
            get => _blTpsPath;
            set
            {
                if (!Bootstrapper.CommandLineArguments.Exists(arg => arg.StartsWith("-tps=")))
                {
                    Properties.Settings.Default.BLTPSPath = value;
                    FileStreamHelper.BlTpsPath = value;
                    _blTpsPath = value;
                }
                else
                {
                    
                    var toRemove = new List<string>();

                    foreach (var arg in Bootstrapper.CommandLineArguments)
                    {
                        if (arg.StartsWith("-tps="))
                        {
                            var path = arg.Replace("-tps=", "");
                            Properties.Settings.Default.BLTPSPath = path;
                            FileStreamHelper.BlTpsPath = path;
                            _blTpsPath = path;

                            toRemove.Add(arg);
                        }
                    }
                    foreach(var arg in toRemove)
                    {
                        Bootstrapper.CommandLineArguments.Remove(arg);
                    }
                }
                Properties.Settings.Default.Save();
                NotifyOfPropertyChange(() => BlTpsPath);
                NotifyOfPropertyChange(() => CanBlTpsView);
            }
        }

        public string Bl3Path
        {
            get => _bl3Path;
            set
            {
                if (!Bootstrapper.CommandLineArguments.Exists(arg => arg.StartsWith("-bl3=")))
                {
                    Properties.Settings.Default.BL3Path = value;
                    FileStreamHelper.Bl3Path = value;
                    _bl3Path = value;
                }
                else
                {

                    var toRemove = new List<string>();

                    foreach (var arg in Bootstrapper.CommandLineArguments)
                    {
                        if (arg.StartsWith("-bl3="))
                        {
                            var path = arg.Replace("-bl3=", "");
                            Properties.Settings.Default.BL3Path = path;
                            FileStreamHelper.Bl3Path = path;
                            _bl3Path = path;

                            toRemove.Add(arg);
                        }
                    }
                    foreach (var arg in toRemove)
                    {
                        Bootstrapper.CommandLineArguments.Remove(arg);
                    }
                }
                Properties.Settings.Default.Save();
                NotifyOfPropertyChange(() => Bl3Path);
                NotifyOfPropertyChange(() => CanBl3View);
            }
        }

        public void GetCurrentVersion()
        {
            Version = "Version: " + $"{Assembly.GetAssembly(GetType()).GetName().Version.Major}.{Assembly.GetAssembly(GetType()).GetName().Version.Minor}";

            CheckForUpdate();
        }

        public void CheckForUpdate()
        {
            Version myVersion = System.Version.Parse($"{Assembly.GetAssembly(GetType()).GetName().Version.Major}.{Assembly.GetAssembly(GetType()).GetName().Version.Minor}");
            VersionAPIResponse latestVersion = APIHelper.GetJsonFromAPI<VersionAPIResponse>("/version");
            if (latestVersion != null && !string.IsNullOrEmpty(latestVersion.LatestVersion) && System.Version.Parse(latestVersion.LatestVersion) > myVersion)
            {
                if (MessageBox.Show($"You are using an outdated version of the Multitool ({myVersion})!\n" +
                    $"Make sure you use the most recent version ({latestVersion.LatestVersion}) instead!\n\n" +
                    "Would you like to download the newest version now?", "Update available!", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    Process.Start("https://downloads.example/hex-multitool/latest.zip");
                    Application.Current.Shutdown();
                }
            }
        }

        [Conditional("DEBUG")]
        public void UpdateVersion()
        {
        }

        public bool CanBl2View
        {
            get
            {
                // Make sure controls are off when path is empty
                if (String.IsNullOrWhiteSpace(Bl2Path))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool CanBlTpsView
        {
            get
            {
                // Make sure controls are off when path is empty
                if (String.IsNullOrWhiteSpace(BlTpsPath))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool CanBl3View
        {
            get
            {
                // Make sure controls are off when path is empty
                if (String.IsNullOrWhiteSpace(Bl3Path))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public void Bl2View(string bl2Path)
        {
            // Show Bl2 editor view
            try
            {
                if (bl2ViewModel != null)
                {
                    DeactivateItemAsync(bl2ViewModel, true);
                }
                if (tpsViewModel != null)
                {
                    DeactivateItemAsync(tpsViewModel, true);
                }
                bl2ViewModel = null;
                tpsViewModel = null;
                FileStreamHelper.GetMemoryStream()?.Dispose();
                
                bl2ViewModel = new Bl2ViewModel(this);
                ActivateItemAsync(bl2ViewModel);
            }
            catch (IOException)
            {
                MessageBox.Show("Borderlands2.exe seems to be opened somewhere else!");
            }

        }

        public void BlTpsView(string blTpsPath)
        {
            // Show TPS editor view
            try
            {
                if (bl2ViewModel != null)
                {
                    DeactivateItemAsync(bl2ViewModel, true);
                }
                if (tpsViewModel != null)
                {
                    DeactivateItemAsync(tpsViewModel, true);
                }
                bl2ViewModel = null;
                tpsViewModel = null;
                FileStreamHelper.GetMemoryStream()?.Dispose();
                
                tpsViewModel = new BlTpsViewModel(this);
                ActivateItemAsync(tpsViewModel);
            }
            catch (IOException)
            {
                MessageBox.Show("BorderlandsThePreSequel.exe seems to be opened somewhere else!");
            }

        }


        public void Bl3View(string bl3Path)
        {
            // Show Bl3 editor view
            try
            {
                if (bl2ViewModel != null)
                {
                    DeactivateItemAsync(bl2ViewModel, true);
                }
                if (tpsViewModel != null)
                {
                    DeactivateItemAsync(tpsViewModel, true);
                }
                if (bl3ViewModel != null)
                {
                    DeactivateItemAsync(bl3ViewModel, true);
                }
                bl2ViewModel = null;
                tpsViewModel = null;
                bl3ViewModel = null;
                FileStreamHelper.GetMemoryStream()?.Dispose();

                bl3ViewModel = new Bl3ViewModel(this);
                ActivateItemAsync(bl3ViewModel);
            }
            catch (IOException)
            {
                MessageBox.Show("Borderlands3.exe seems to be opened somewhere else!");
            }

        }


        public void BackupButtonBl2()
        {
            if (string.IsNullOrEmpty(Bl2Path))
            {
                MessageBox.Show("No file selected!");
                return;
            }

            // Make Backup
            if (BackupRestoreHelper.CreateFileBackup(Bl2Path))
            {
                NotifyOfPropertyChange(() => Bl2Path);
                MessageBox.Show("Successfully created backup!");
            }

        }


        public void RestoreButtonBl2()
        {
            if (string.IsNullOrEmpty(Bl2Path))
            {
                MessageBox.Show("No path provided!");
                return;
            }

            if (BackupRestoreHelper.RestoreFileBackup(Bl2Path))
            {
                MessageBox.Show("Successfully restored backup!");
            }

        }

        public void BackupButtonTps()
        {
            if (string.IsNullOrEmpty(BlTpsPath))
            {
                MessageBox.Show("No file selected!");
                return;
            }

            // Make Backup
            if (BackupRestoreHelper.CreateFileBackup(BlTpsPath))
            {
                NotifyOfPropertyChange(() => BlTpsPath);
                MessageBox.Show("Successfully created backup!");
            }
        }

        public void RestoreButtonTps()
        {

            if (BackupRestoreHelper.RestoreFileBackup(BlTpsPath))
            {
                MessageBox.Show("Successfully restored backup!");
            }

        }
        public void BackupButtonBl3()
        {
            if (string.IsNullOrEmpty(Bl3Path))
            {
                MessageBox.Show("No file selected!");
                return;
            }

            // Make Backup
            if (BackupRestoreHelper.CreateFileBackup(Bl3Path))
            {
                NotifyOfPropertyChange(() => Bl3Path);
                MessageBox.Show("Successfully created backup!");
            }

        }


        public void RestoreButtonBl3()
        {
            if (string.IsNullOrEmpty(Bl3Path))
            {
                MessageBox.Show("No path provided!");
                return;
            }

            if (BackupRestoreHelper.RestoreFileBackup(Bl3Path))
            {
                MessageBox.Show("Successfully restored backup!");
            }
        }

        public void OpenFileDialogBl2()
        {

            // Configure open file dialog box
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".exe";
            dialog.Filter = "Borderlands2.exe (*.exe)|Borderlands2.exe";

            // Show open file dialog box
            Nullable<bool> result = dialog.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                Bl2Path = dialog.FileName;
            }
        }
        public void OpenFileDialogTps()
        {

            // Configure open file dialog box
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".exe";
            dialog.Filter = "BorderlandsPreSequel.exe (*.exe)|BorderlandsPreSequel.exe";

            // Show open file dialog box
            Nullable<bool> result = dialog.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                BlTpsPath = dialog.FileName;
            }
        }

        public void OpenFileDialogBl3()
        {

            // Configure open file dialog box
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".exe";
            dialog.Filter = "Borderlands3.exe (*.exe)|Borderlands3.exe";

            // Show open file dialog box
            Nullable<bool> result = dialog.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                Bl3Path = dialog.FileName;
            }
        }

        public void DonateButton()
        {
            Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID");
        }
    }
}
