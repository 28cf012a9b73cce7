using BorderlandsHexMultitool.ViewModels;
using BorderlandsHexMultitool.Views;
using Caliburn.Micro;
using System.Collections.Generic;
using System.Windows;

namespace BorderlandsHexMultitool
{
    /// <summary>
    /// Starts the program: keeps the -bl2=, -tps= and -bl3= arguments for ShellViewModel, then
    /// shows the shell as the main window; the view attaches itself to its view model.
    /// </summary>
    public class Bootstrapper
    {
        public static List<string> CommandLineArguments { get; } = new List<string>();

        public void Start(string[] args)
        {
            CommandLineArguments.AddRange(args);
            var shellViewModel = new ShellViewModel();
            var shellView = new ShellView();
            shellView.DataContext = shellViewModel;
            Application.Current.MainWindow = shellView;
            ScreenExtensions.TryActivateAsync(shellViewModel);
            shellView.Show();
        }
    }
}
