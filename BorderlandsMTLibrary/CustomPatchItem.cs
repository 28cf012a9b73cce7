using BorderlandsMTLibrary.Enums;

namespace BorderlandsMTLibrary
{
    /// <summary>
    /// A one-byte patch that the views show as a control of its own.
    /// </summary>
    public class CustomPatchItem
    {
        private int _value;

        public int Address { get; set; }
        public int Offset { get; set; }
        public int DisabledValue { get; set; }
        public int EnabledValue { get; set; }
        public string Game { get; set; }
        public string PatchName { get; set; }
        public string ToolTipText { get; set; }
        public string PatchSignatureWildcard { get; set; }
        public CustomPatchUiElement UiElement { get; set; }
        public string ValueName { get; set; }

        /// <summary>The byte at Address; setting it writes the byte.</summary>
        public int Value
        {
            get => _value;
            set
            {
                _value = value;
                FileStreamHelper.WriteBytes(Address, new[] { (byte)value });
            }
        }

        /// <summary>
        /// Loads Value from the byte at Address; with Address 0, a missing signature, Value stays.
        /// </summary>
        public void ReadCustomPatch()
        {
            if (Address == 0)
            {
                return;
            }
            _value = FileStreamHelper.ReadBytes(Address, 1)[0];
        }
    }
}
