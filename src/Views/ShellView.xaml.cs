/*
 * Main window code-behind. Each Click handler forwards to the ShellViewModel held in DataContext,
 * with browse, backup, restore and open-screen handlers for each of the three games plus a donate
 * handler. The view attaches itself once DataContext is set, which Bootstrapper.Start does before
 * activating and showing it.
 */
using BorderlandsHexMultitool.ViewModels;
using Caliburn.Micro;
using System.Windows;

namespace BorderlandsHexMultitool.Views
{
    public partial class ShellView : Window
    {
        public ShellView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => (e.NewValue as IViewAware)?.AttachView(this);
        }

        /// <summary>
        /// The cast runs on every access, so any handler fails if DataContext is not a
        /// ShellViewModel.
        /// </summary>
        private ShellViewModel Shell => (ShellViewModel)DataContext;

        private void OpenFileDialogBl2_Click(object sender, RoutedEventArgs e) => Shell.OpenFileDialogBl2();
        private void BackupButtonBl2_Click(object sender, RoutedEventArgs e) => Shell.BackupButtonBl2();
        private void RestoreButtonBl2_Click(object sender, RoutedEventArgs e) => Shell.RestoreButtonBl2();
        /// <summary>
        /// Each open-screen handler passes the view model's own path for that game back into its
        /// screen method; the TPS and BL3 handlers do the same.
        /// </summary>
        private void Bl2View_Click(object sender, RoutedEventArgs e) => Shell.Bl2View(Shell.Bl2Path);

        private void OpenFileDialogTps_Click(object sender, RoutedEventArgs e) => Shell.OpenFileDialogTps();
        private void BackupButtonTps_Click(object sender, RoutedEventArgs e) => Shell.BackupButtonTps();
        private void RestoreButtonTps_Click(object sender, RoutedEventArgs e) => Shell.RestoreButtonTps();
        private void BlTpsView_Click(object sender, RoutedEventArgs e) => Shell.BlTpsView(Shell.BlTpsPath);

        private void OpenFileDialogBl3_Click(object sender, RoutedEventArgs e) => Shell.OpenFileDialogBl3();
        private void BackupButtonBl3_Click(object sender, RoutedEventArgs e) => Shell.BackupButtonBl3();
        private void RestoreButtonBl3_Click(object sender, RoutedEventArgs e) => Shell.RestoreButtonBl3();
        private void Bl3View_Click(object sender, RoutedEventArgs e) => Shell.Bl3View(Shell.Bl3Path);

        private void DonateButton_Click(object sender, RoutedEventArgs e) => Shell.DonateButton();
    }
}
