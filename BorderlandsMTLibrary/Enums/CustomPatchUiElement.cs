namespace BorderlandsMTLibrary.Enums
{
    /// <summary>
    /// The control a custom patch is shown with.
    /// </summary>
    public enum CustomPatchUiElement
    {
        CheckBox
    }
}
