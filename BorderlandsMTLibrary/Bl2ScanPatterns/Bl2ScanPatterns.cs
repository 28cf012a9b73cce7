namespace BorderlandsMTLibrary.Bl2ScanPatterns
{
    /// <summary>
    /// Borderlands 2 signatures. The exact ones fit the versions below V1_5_0, the wildcard ones
    /// the later versions.
    /// </summary>
    public static class Bl2ScanPatterns
    {
        /// <summary>The set command's check byte is at +4.</summary>
        public const string SetCommandPattern = "8B 4D 08 84 ?? 0F 84 ?? ?? ?? ?? 8B 55 0C";

        /// <summary>The UTF-16 "say" command name is at +10.</summary>
        public const string SayCommandPattern = "74 00 65 00 6C 00 6C 00 00 00 ?? ?? ?? ?? ?? ?? 00 00";

        /// <summary>Cash, eridium, seraph and torgue limits (int32 each) at +8.</summary>
        public const string CurrencyPattern = "FF FF FF 7F 00 00 00 00 ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? ?? 0A 00 00 00";

        /// <summary>The console message jump's condition byte is at -1.</summary>
        public const string ArrayLimitConsoleMessagePattern = "22 01 00 00 8B 4D F8 68";

        /// <summary>The console message jump's condition byte is at +7.</summary>
        public const string ArrayLimitConsoleMessagePatternWildCard = "3B 4E 04 7D ?? 90 0F ?? ?? ?? ?? ?? 8B 4D F8";

        /// <summary>The first level check's cap is at -1.</summary>
        public const string LevelCheck1Pattern = "7D 0A 8B 46 40 89 45 FC";

        /// <summary>The first level check's cap is at +14.</summary>
        public const string LevelCheck1PatternWildcard = "8B 81 ?? ?? 00 00 3B 45 08 7E 06 90 83 F8 ?? 7D";

        /// <summary>The first level check of executables with the DLC layout; its cap is at +21.</summary>
        public const string LevelCheck1PatternDLCWildcard = "8B 81 ?? ?? 00 00 85 C0 74 0D 8B 4D 10 3B 4D 08 7E 07 90 83 F9 ?? 7D";

        /// <summary>The enemy scaling cap is at +11.</summary>
        public const string LevelCheckEnemyScalingPattern = "8B 4E 18 85 C9 74 0C 8B 41 20";

        /// <summary>The enemy scaling cap is at +7.</summary>
        public const string LevelCheckEnemyScalingPatternWildcard = "8B 4E 18 85 C9 74 ?? ?? 8B 41 20";
    }
}
