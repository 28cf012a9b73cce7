/*
 * Code-behind for the Borderlands 2 screen. It attaches itself to its view model, rebuilds the BL2
 * custom patch controls on request, and forwards the two buttons to Bl2ViewModel.
 */
using BorderlandsHexMultitool.ViewModels;
using Caliburn.Micro;
using System.Windows;
using System.Windows.Controls;

namespace BorderlandsHexMultitool.Views
{
    public partial class Bl2View : UserControl
    {
        public Bl2View()
        {
            InitializeComponent();
            // Any IViewAware view model set as DataContext gets this view attached; other contexts
            // are ignored.
            DataContextChanged += (sender, e) => (e.NewValue as IViewAware)?.AttachView(this);
        }

        /// <summary>Called from the worker thread; builds on the UI thread.</summary>
        public void CreateCustomPatchElements()
        {
            // Dispatcher.Invoke blocks the calling thread until the panel has been rebuilt.
            Dispatcher.Invoke(() => CustomPatchElements.Create(CustomPatchPanel, "BL2"));
        }

        private void ApplyPatches_Click(object sender, RoutedEventArgs e) => ((Bl2ViewModel)DataContext).ApplyPatches();
        private void UndoAll_Click(object sender, RoutedEventArgs e) => ((Bl2ViewModel)DataContext).UndoAll();
    }
}
