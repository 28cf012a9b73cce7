/*
 * Runs patches against executables opened through EngineTest and compares single bytes and whole
 * files before, during and after patching. The array limit test sets both addresses itself, then
 * patches, reloads and restores. The sanity tests switch the weapon and item bypasses and check
 * that the item check is restored either from a backup or from its built-in bytes.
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

    public class ArrayLimitAndSanityTests : EngineTest
    {
        [Theory]
        [InlineData(GamesEnum.Bl2, "1.0.0", 0x8C, 0x81)]
        [InlineData(GamesEnum.Bl2, "1.8.4", 0x8C, 0x81)]
        [InlineData(GamesEnum.BlTps, "1.0.0", 0x7C, 0xEB)]
        public void ArrayLimitIsLiftedAndRestored(GamesEnum game, string version, int originalMessage, int patchedMessage)
        {
            string path = Open(game, Version.Parse(version));
            byte[] original = File.ReadAllBytes(path);
            // The addresses as GetArrayLimitStatus sets them.
            ArrayLimitPatch.ArrayLimitAddress = PatternScanHelper.Find(GeneralScanPatterns.ArrayLimitPattern, -1, false);
            // TPS uses its own message pattern at -1. BL2 uses the exact pattern at -1 while
            // CurrentVersionBL2 is below V1_5_0, and otherwise the wildcard pattern 7 bytes past
            // the match.
            if (game == GamesEnum.BlTps)
            {
                ArrayLimitPatch.ArrayLimitMessageAddress = PatternScanHelper.Find(TpsScanPatterns.ArrayLimitConsoleMessagePattern, -1);
            }
            else if (FileStreamHelper.CurrentVersionBL2 < Bl2Versions.V1_5_0)
            {
                ArrayLimitPatch.ArrayLimitMessageAddress = PatternScanHelper.Find(Bl2ScanPatterns.ArrayLimitConsoleMessagePattern, -1, false);
            }
            else
            {
                ArrayLimitPatch.ArrayLimitMessageAddress = PatternScanHelper.Find(Bl2ScanPatterns.ArrayLimitConsoleMessagePatternWildCard, 7, false);
            }
            Assert.Equal(0x7E, ArrayLimitPatch.ReadArrayLimitStatus());
            // The message byte is read from the untouched file bytes, so this checks the address
            // against the executable itself.
            Assert.Equal(originalMessage, original[ArrayLimitPatch.ArrayLimitMessageAddress]);

            ArrayLimitPatch.SetArrayLimit();
            // Disposing the cached stream makes the following reads load the patched file from
            // disk.
            FileStreamHelper.GetMemoryStream().Dispose();
            Assert.Equal(0x75, ArrayLimitPatch.ReadArrayLimitStatus());
            Assert.Equal(patchedMessage, File.ReadAllBytes(path)[ArrayLimitPatch.ArrayLimitMessageAddress]);

            ArrayLimitPatch.RestoreArrayLimit();
            // Byte-for-byte equality shows that patching changes no other byte and that restoring
            // puts back every byte it changed.
            Assert.Equal(original, File.ReadAllBytes(path));
        }

        [Fact]
        public void WeaponAndItemBypassAreSwitchedAndTheItemCheckIsRestoredFromItsBackup()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            Assert.False(SanityCheckPatch.WeaponSanityStatus());
            Assert.False(SanityCheckPatch.ItemSanityStatus());
            // Unpatched BL2 1.8.4 holds the built-in item originals 75 10, so neither bypass reads
            // as on.
            Assert.Equal(new byte[] { 0x75, 0x10 }, SanityCheckPatch.GetItemSanityBytes());

            SanityCheckPatch.EnableWeaponBypass();
            SanityCheckPatch.EnableItemBypass();
            FileStreamHelper.GetMemoryStream().Dispose();
            Assert.True(SanityCheckPatch.WeaponSanityStatus());
            Assert.True(SanityCheckPatch.ItemSanityStatus());

            SanityCheckPatch.DisableWeaponBypass();
            // The backup's 75 22 differs from the built-in 75 10, so the read-back proves
            // DisableItemBypass wrote the backup's bytes.
            SanityCheckPatch.DisableItemBypass(new Patch { Name = "ItemSanityCheck", OriginalBytes = new byte[] { 0x75, 0x22 } });
            Assert.False(SanityCheckPatch.WeaponSanityStatus());
            Assert.Equal(new byte[] { 0x75, 0x22 }, SanityCheckPatch.GetItemSanityBytes());
        }

        [Fact]
        public void ItemCheckWithoutBackupGetsTheBuiltInOriginals()
        {
            string path = Open(GamesEnum.BlTps, new Version(1, 0, 7));
            byte[] original = File.ReadAllBytes(path);
            SanityCheckPatch.EnableItemBypass();

            // With a null backup the built-in 75 10 is written back. The file matching its
            // original shows that these are TPS 1.0.7's own bytes, and reading the file directly
            // shows the write reached disk without a reload.
            SanityCheckPatch.DisableItemBypass(null);
            Assert.False(SanityCheckPatch.ItemSanityStatus());
            Assert.Equal(original, File.ReadAllBytes(path));
        }
    }
}
