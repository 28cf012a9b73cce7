/*
 * Tests the currency and level-cap patches on generated executables. Values seeded by
 * TestExecutable are read through Currencies, written by CurrencyPatch or PlayerLevel, read again
 * after the cached stream is dropped, and then written back so the file matches its original
 * bytes. Addresses come from the pattern scan. FindLevelAddresses repeats the per-game and
 * per-version choice of patterns and offsets, so each layout TestExecutable can build is covered:
 * Bl2 before and after 1.5.0 (with or without the DLC level pattern), and TPS before and after
 * 1.0.7.
 */
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using BorderlandsMTLibrary.Patches;
using System;
using System.IO;
using Xunit;

namespace BorderlandsMTLibrary.Tests
{
    using Bl2ScanPatterns = BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns;
    using TpsScanPatterns = BorderlandsMTLibrary.TpsScanPatterns.TpsScanPatterns;

    public class CurrencyAndLevelTests : EngineTest
    {
        [Fact]
        public void Bl2CurrenciesAreWrittenAndReadBack()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            byte[] original = File.ReadAllBytes(path);
            var currencies = new Currencies();
            // Bl2 seeds Cash, Eridium, Seraph and Torgue in this order as four consecutive 32-bit
            // integers.
            Assert.Equal(TestExecutable.Bl2Currencies, new[]
            {
                currencies.GetCurrency(Currencies.Targets.Cash), currencies.GetCurrency(Currencies.Targets.Eridium),
                currencies.GetCurrency(Currencies.Targets.Seraph), currencies.GetCurrency(Currencies.Targets.Torgue)
            });
            // GetCurrency records the address it read from, and this must equal the scanned
            // CurrencyAddress.
            Assert.Equal(PatternScanHelper.addressCollection.CurrencyAddress, currencies.LastAddress);

            // One call writes all four values: 1000000 cash, then 20, 30 and 40.
            CurrencyPatch.SetBl2Currencies(PatternScanHelper.addressCollection.CurrencyAddress, 1000000, 20, 30, 40);
            FileStreamHelper.GetMemoryStream().Dispose();
            Assert.Equal(1000000, currencies.GetCurrency(Currencies.Targets.Cash));
            Assert.Equal(40, currencies.GetCurrency(Currencies.Targets.Torgue));

            // Undo's fixed limits.
            CurrencyPatch.SetBl2Currencies(currencies.LastAddress, 99999999, 500, 999, 999);
            // The limits written back equal TestExecutable.Bl2Currencies, so the file returns to
            // its exact original bytes.
            Assert.Equal(original, File.ReadAllBytes(path));
        }

        [Theory]
        [InlineData("1.0.5")]
        [InlineData("1.0.7")]
        public void TpsCashAndMoonstoneAreWrittenAndReadBack(string version)
        {
            Open(GamesEnum.BlTps, Version.Parse(version));
            var currencies = new Currencies();
            // TpsCurrencies[1] is the moonstone seed (500), stored directly after cash.
            Assert.Equal(TestExecutable.TpsCurrencies[1], currencies.GetCurrency(Currencies.Targets.Moonstone));

            // From 1.0.7 the values start at the UHD wildcard pattern itself (offset 0). Before
            // that they sit eight bytes ahead of CurrencyPattern, which is where TestExecutable
            // placed them.
            int address = FileStreamHelper.CurrentVersionTPS >= TpsVersions.V1_0_7
                ? PatternScanHelper.Find(TpsScanPatterns.CurrencyPatternWildcardUHD, 0)
                : PatternScanHelper.Find(TpsScanPatterns.CurrencyPattern, -8);
            CurrencyPatch.SetBlTpsCurrencies(address, 1234, 56);
            FileStreamHelper.GetMemoryStream().Dispose();
            Assert.Equal(1234, currencies.GetCurrency(Currencies.Targets.Cash));
            Assert.Equal(56, currencies.GetCurrency(Currencies.Targets.Moonstone));
            // TPS has no Eridium, and asking for it throws ArgumentException rather than returning
            // a value.
            Assert.Throws<ArgumentException>(() => currencies.GetCurrency(Currencies.Targets.Eridium));
        }

        /// <summary>
        /// The 1.7.0 row with dlcLayout true forces the DLC variant of the first level check, which
        /// FindLevelAddresses reaches through its fallback.
        /// </summary>
        [Theory]
        [InlineData(GamesEnum.Bl2, "1.3.1", false, TestExecutable.Bl2Cap)]
        [InlineData(GamesEnum.Bl2, "1.8.4", false, TestExecutable.Bl2Cap)]
        [InlineData(GamesEnum.Bl2, "1.7.0", true, TestExecutable.Bl2Cap)]
        [InlineData(GamesEnum.BlTps, "1.0.0", false, TestExecutable.TpsCap)]
        [InlineData(GamesEnum.BlTps, "1.0.7", false, TestExecutable.TpsCap)]
        public void LevelCapIsAppliedAndRemovedFromItsBackup(GamesEnum game, string version, bool dlcLayout, int cap)
        {
            string path = Open(game, Version.Parse(version), dlcLayout);
            byte[] original = File.ReadAllBytes(path);
            // GetLevelInfo fills PlayerLevel.MaxLevel from the executable, here the seeded cap of
            // 80 or 70.
            LevelPatch.GetLevelInfo();
            Assert.Equal(cap, PlayerLevel.MaxLevel);
            // The backup is taken before patching, because RemoveLevelPatch restores exactly these
            // bytes.
            var backup = new Patch { Name = "MaxLevel", OriginalBytes = PlayerLevel.GetLevelBytes() };

            int[] addresses = FindLevelAddresses(game);
            // The cap of 150 is written at all three level-check addresses, so GetLevelBytes
            // returns three bytes of 150.
            PlayerLevel.ApplyLevelPatch(addresses[0], addresses[1], addresses[2], 150);
            FileStreamHelper.GetMemoryStream().Dispose();
            LevelPatch.GetLevelInfo();
            Assert.Equal(150, PlayerLevel.MaxLevel);
            Assert.Equal(new byte[] { 150, 150, 150 }, PlayerLevel.GetLevelBytes());

            // Restoring from the backup must reproduce the original file exactly.
            PlayerLevel.RemoveLevelPatch(addresses[0], addresses[1], addresses[2], backup);
            Assert.Equal(original, File.ReadAllBytes(path));
        }

        [Fact]
        public void LevelCapWithoutBackupGetsTheGameDefault()
        {
            Open(GamesEnum.Bl2, new Version(1, 0, 0));
            int[] addresses = FindLevelAddresses(GamesEnum.Bl2);
            PlayerLevel.ApplyLevelPatch(addresses[0], addresses[1], addresses[2], 200);

            // With a null backup, RemoveLevelPatch writes the game's default cap (80 for Bl2) at
            // all three addresses.
            PlayerLevel.RemoveLevelPatch(addresses[0], addresses[1], addresses[2], null);
            Assert.Equal(new byte[] { TestExecutable.Bl2Cap, TestExecutable.Bl2Cap, TestExecutable.Bl2Cap }, PlayerLevel.GetLevelBytes());
        }

        /// <summary>The addresses as the view models' ApplyPatches finds them.</summary>
        private static int[] FindLevelAddresses(GamesEnum game)
        {
            // TPS from 1.0.7 uses offsets 14, 13 and 11. Older TPS uses -1, 11 and 11, matching
            // where TestExecutable writes the cap in each layout.
            if (game == GamesEnum.BlTps)
            {
                return FileStreamHelper.CurrentVersionTPS >= TpsVersions.V1_0_7
                    ? new[] { PatternScanHelper.Find(TpsScanPatterns.LevelCheck1PatternWildcard, 14), PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 13), PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11) }
                    : new[] { PatternScanHelper.Find(TpsScanPatterns.LevelCheck1Pattern, -1), PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11), PatternScanHelper.Find(TpsScanPatterns.LevelCheckEnemyScalingPattern, 11) };
            }
            // Bl2 before 1.5.0 uses the same -1, 11, 11 offsets as older TPS.
            if (FileStreamHelper.CurrentVersionBL2 < Bl2Versions.V1_5_0)
            {
                return new[] { PatternScanHelper.Find(Bl2ScanPatterns.LevelCheck1Pattern, -1, false), PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 11, false), PatternScanHelper.Find(Bl2ScanPatterns.LevelCheckEnemyScalingPattern, 11, false) };
            }
            int level1Pattern = PatternScanHelper.Find(Bl2ScanPatterns.LevelCheck1PatternWildcard, 14, false);
            // Find returns 0 when a pattern is absent, so 0 here means the non-DLC wildcard was
            // not found and the DLC pattern at offset 21 is tried.
            if (level1Pattern == 0)
            {
                level1Pattern = PatternScanHelper.Find(Bl2ScanPatterns.LevelCheck1PatternDLCWildcard, 21, false);
            }
            // In the newer Bl2 layout the second check is 13 bytes past its pattern and the
            // enemy-scaling cap is 7 bytes past its wildcard pattern.
            return new[] { level1Pattern, PatternScanHelper.Find(GeneralScanPatterns.LevelCheck2Pattern, 13, false), PatternScanHelper.Find(Bl2ScanPatterns.LevelCheckEnemyScalingPatternWildcard, 7, false) };
        }
    }
}
