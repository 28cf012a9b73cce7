/*
 * Code-behind for the Pre-Sequel screen. It attaches itself to its view model, rebuilds the TPS
 * custom patch controls on request, and forwards its buttons to BlTpsViewModel.
 */
using BorderlandsHexMultitool.ViewModels;
using Caliburn.Micro;
using System.Windows;
using System.Windows.Controls;

namespace BorderlandsHexMultitool.Views
{
    public partial class BlTpsView : UserControl
    {
        public BlTpsView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => (e.NewValue as IViewAware)?.AttachView(this);
        }

        /// <summary>Called from the worker thread; builds on the UI thread.</summary>
        public void CreateCustomPatchElements()
        {
            // Dispatcher.Invoke blocks the caller until the panel is rebuilt.
            Dispatcher.Invoke(() => CustomPatchElements.Create(CustomPatchPanel, "TPS"));
        }

        /// <summary>
        /// Both handlers cast DataContext, so they fail unless a BlTpsViewModel has been set.
        /// </summary>
        private void ApplyPatches_Click(object sender, RoutedEventArgs e) => ((BlTpsViewModel)DataContext).ApplyPatches();
        private void UndoAll_Click(object sender, RoutedEventArgs e) => ((BlTpsViewModel)DataContext).UndoAll();
    }
}
