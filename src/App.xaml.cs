/*
 * Startup passes the command-line arguments to Bootstrapper, which builds and shows the main
 * window.
 */
using System.Windows;

namespace BorderlandsHexMultitool
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new Bootstrapper().Start(e.Args);
        }
    }
}
