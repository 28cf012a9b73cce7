/*
 * Locates the three level cap bytes, player check 1, check 2 and enemy scaling, choosing pattern
 * and offset by game and executable version. Borderlands 2 below V1_5_0 uses exact patterns; later
 * versions use wildcards with a DLC-layout fallback for check 1. Nothing is cached, so each call
 * rescans, and PlayerLevel.GetLevelBytes relies on this order.
 */
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;

namespace BorderlandsMTLibrary.Patches
{
    using Bl2ScanPatterns = BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns;
    using TpsScanPatterns = BorderlandsMTLibrary.TpsScanPatterns.TpsScanPatterns;

    /// <summary>
    /// Finds the level cap addresses with the patterns and offsets the view models use.
    /// </summary>
    public static class LevelPatch
    {
        /// <summary>Reads the first level check's cap into PlayerLevel.MaxLevel.</summary>
        public static void GetLevelInfo()
        {
            // Index 0 is level check 1; if its signature is missing the address is 0, and
            // ReadBytes throws instead of reading.
            PlayerLevel.MaxLevel = FileStreamHelper.ReadBytes(FindLevelAddresses()[0], 1)[0];
        }

        /// <summary>Level check 1, level check 2 and enemy scaling of the selected game.</summary>
        internal static int[] FindLevelAddresses()
        {
            if (FileStreamHelper.IsBl2Selected)
            {
                // An Unknown version (-1) also sorts below V1_5_0 and takes the exact patterns.
                if (FileStreamHelper.CurrentVersionBL2 < Bl2Versions.V1_5_0)
                {
                    return new[]
                    {
                        PatternScanHelper.Find(Bl2ScanPatterns.LevelCheck1Pattern, -1),
                        PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11),
                        PatternScanHelper.Find(Bl2ScanPatterns.LevelCheckEnemyScalingPattern, 11)
                    };
                }

                // Executables with the DLC layout have the first check further in.
                int levelCheck1 = PatternScanHelper.Find(Bl2ScanPatterns.LevelCheck1PatternWildcard, 14);
                // 0 means the standard wildcard found nothing, so the DLC layout is tried next.
                if (levelCheck1 == 0)
                {
                    levelCheck1 = PatternScanHelper.Find(Bl2ScanPatterns.LevelCheck1PatternDLCWildcard, 21);
                }
                return new[]
                {
                    levelCheck1,
                    PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 13),
                    PatternScanHelper.Find(Bl2ScanPatterns.LevelCheckEnemyScalingPatternWildcard, 7)
                };
            }

            // Unknown (-1) counts as the old layout; in the new one check 2's cap sits at +13
            // instead of +11.
            bool newLayout = FileStreamHelper.CurrentVersionTPS >= TpsVersions.V1_0_7;
            return new[]
            {
                newLayout
                    ? PatternScanHelper.Find(TpsScanPatterns.LevelCheck1PatternWildcard, 14)
                    : PatternScanHelper.Find(TpsScanPatterns.LevelCheck1Pattern, -1),
                PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, newLayout ? 13 : 11),
                PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11)
            };
        }
    }
}
