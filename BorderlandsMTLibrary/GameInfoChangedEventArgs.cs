using System;

namespace BorderlandsMTLibrary
{
    /// <summary>
    /// Raised by FileStreamHelper when another game is selected.
    /// </summary>
    public class GameInfoChangedEventArgs : EventArgs
    {
    }
}
