namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// The byte at SetAddress that lets the console run the set command.
    /// </summary>
    public class SetPatch
    {
        public byte[] OriginalBytes { get; } = { 0xC0 };
        public byte[] PatchedBytes { get; } = { 0xFF };
    }
}
