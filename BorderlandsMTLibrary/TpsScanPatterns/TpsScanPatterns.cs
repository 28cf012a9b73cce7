namespace BorderlandsMTLibrary.TpsScanPatterns
{
    /// <summary>
    /// Pre-Sequel signatures. The exact ones fit the versions below V1_0_7, the wildcard and UHD
    /// ones the later versions.
    /// </summary>
    public static class TpsScanPatterns
    {
        /// <summary>The set command's check byte is at +4.</summary>
        public const string SetCommandPattern = "8B 4D 0C 84 ?? 0F 85 ?? ?? ?? ?? 8B 45 10";

        /// <summary>The UTF-16 "say" command name is at +16.</summary>
        public const string SayCommandPattern = "77 00 68 00 69 00 73 00 70 00 65 00 72 00 00 00 ?? ?? ?? ?? ?? ?? 00 00";

        /// <summary>The console message jump's opcode is at -1.</summary>
        public const string ArrayLimitConsoleMessagePattern = "1C 8B 4D F8 68 ?? ?? ?? ?? E8";

        /// <summary>The first level check's cap is at -1.</summary>
        public const string LevelCheck1Pattern = "7D 0C 8B 56 44 89 55 FC";

        /// <summary>The first level check's cap is at +14.</summary>
        public const string LevelCheck1PatternWildcard = "8B 86 ?? ?? 00 00 3B 45 08 7E 06 90 83 F8 ?? 7D";

        /// <summary>The enemy scaling cap is at +11.</summary>
        public const string LevelCheckEnemyScalingPattern = "8B 56 1C 85 D2 74 0C 8B 42 24";

        /// <summary>Cash and moonstone limits (int32 each) at -8.</summary>
        public const string CurrencyPattern = "10 27 00 00 E8 03 00 00 64 00 00 00";

        /// <summary>Cash and moonstone limits (int32 each) at the match itself.</summary>
        public const string CurrencyPatternWildcardUHD = "?? ?? ?? ?? ?? ?? ?? ?? 10 27 00 00 E8 03 00 00 C8 00 00 00";
    }
}
