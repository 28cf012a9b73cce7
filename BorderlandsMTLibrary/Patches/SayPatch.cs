namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// The UTF-16 "say" command name at SayAddress, cleared by the console patch.
    /// </summary>
    public class SayPatch
    {
        public byte[] OriginalBytes { get; } = { 0x73, 0x00, 0x61, 0x00, 0x79, 0x00 };
        public byte[] PatchedBytes { get; } = new byte[6];
    }
}
