/*
 * Code-behind for the Borderlands 3 screen; it only attaches itself to whichever IViewAware view
 * model becomes its DataContext.
 */
using Caliburn.Micro;
using System.Windows.Controls;

namespace BorderlandsHexMultitool.Views
{
    public partial class Bl3View : UserControl
    {
        public Bl3View()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => (e.NewValue as IViewAware)?.AttachView(this);
        }
    }
}
