namespace BorderlandsMTLibrary
{
    /// <summary>
    /// Signatures that are the same in both games. The bytes a patch writes lie under ?? or
    /// outside the match, so every signature still matches once its patch is written.
    /// </summary>
    public static class GeneralScanPatterns
    {
        /// <summary>The main menu ad switch is the byte at +60.</summary>
        public const string BL3Ads = "8B 0D ?? ?? ?? ?? 68 ?? ?? ?? ?? E8 ?? ?? ?? ?? 84 C0 0F 84";

        /// <summary>Backpack trigger at +8 and space (int32) at +12; the vault follows.</summary>
        public const string BackpackPattern = "8B 86 ?? ?? 00 00 83 F8 ?? 7C 05 B8";

        /// <summary>The array-limit jump's condition byte is at -1.</summary>
        public const string ArrayLimitPattern = "0B 8B 4D 08 6A 64 51 E8";

        /// <summary>The second level check's cap is at +11, or +13 on the newer layout.</summary>
        public const string LevelCheck2Pattern = "8B 47 2C 3B C1 7E 02 8B C1";

        /// <summary>The weapon sanity check's jump opcode is at +2.</summary>
        public const string WeaponSanityPattern = "84 C0 ?? 12 8B 4D F0 8B 11 6A 01";

        /// <summary>The item sanity check's two-byte jump is at +2.</summary>
        public const string ItemSanityPattern = "85 C0 ?? ?? 8B 8E 3C 01 00 00 6A 00";
    }
}
