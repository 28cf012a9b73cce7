/*
 * A window with no code beyond loading its XAML.
 */
using System.Windows;

namespace BorderlandsHexMultitool.Views
{
    public partial class LoadingDialog : Window
    {
        public LoadingDialog()
        {
            InitializeComponent();
        }
    }
}
