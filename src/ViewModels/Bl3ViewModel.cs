using Caliburn.Micro;

namespace BorderlandsHexMultitool.ViewModels
{
    /// <summary>
    /// Screen for the Borderlands 3 executable, which has no patches yet.
    /// </summary>
    public class Bl3ViewModel : Screen
    {
        private readonly ShellViewModel _shellViewModel;

        public Bl3ViewModel(ShellViewModel shellViewModel)
        {
            _shellViewModel = shellViewModel;
        }
    }
}
