/*
 * Tests the backpack and vault writers and custom patch items on executables opened through
 * EngineTest. Every backpack address is an offset from one BackpackPattern match. The custom patch
 * test puts an item into the shared CustomPatchHelper list, and the last test shows how a file
 * without signatures affects both.
 */
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Enums;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using BorderlandsMTLibrary.Patches;
using System;
using System.IO;
using Xunit;

namespace BorderlandsMTLibrary.Tests
{
    public class BackpackAndCustomPatchTests : EngineTest
    {
        /// <summary>
        /// Vault space and trigger sit 46 and 42 bytes past the match in BL2, and 43 and 39 in TPS.
        /// </summary>
        [Theory]
        [InlineData(GamesEnum.Bl2, 46, 42)]
        [InlineData(GamesEnum.BlTps, 43, 39)]
        public void BackpackAndVaultAreAppliedReadBackAndUndone(GamesEnum game, int vaultSpaceOffset, int vaultTriggerOffset)
        {
            string path = Open(game, new Version(1, 0, 7));
            byte[] original = File.ReadAllBytes(path);
            // Stock values are 39 as a 4-byte value at +12 and 24 as one byte at the vault space
            // offset.
            Assert.Equal(39, Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 12), 4));
            Assert.Equal(24, Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, vaultSpaceOffset), 1));

            // ApplyBackpackPatch writes its first value at +12 (4 bytes) and its second at +8 (1
            // byte); ApplyVaultPatch writes to the space offset, then the trigger offset, as the
            // reads below show.
            BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 100000, 50);
            BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 60, 45);
            FileStreamHelper.GetMemoryStream().Dispose();
            Assert.Equal(100000, Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 12), 4));
            Assert.Equal(50, Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 8), 1));
            Assert.Equal(60, Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, vaultSpaceOffset), 1));
            Assert.Equal(45, Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, vaultTriggerOffset), 1));

            // Undo's fixed values.
            BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 39, 39);
            BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 24, 24);
            // The file coming back byte-identical shows that the stock bytes at +8 and at the
            // trigger offset are also 39 and 24.
            Assert.Equal(original, File.ReadAllBytes(path));
        }

        [Fact]
        public void Bl3AdsPatchIsReadAndWrittenThroughValue()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            var item = new CustomPatchItem()
            {
                Address = PatternScanHelper.Find(GeneralScanPatterns.BL3Ads, 60, false),
                Offset = 60,
                DisabledValue = 0x01,
                EnabledValue = 0x19,
                Game = "BL2",
                UiElement = CustomPatchUiElement.CheckBox
            };
            // The list is static and shared, so the item goes in at the front, every BL2 item is
            // read as on a load, and the item is taken out again at the end so later tests do not
            // see it.
            CustomPatchHelper.PatchItems.Insert(0, item);
            foreach (var patchItem in CustomPatchHelper.PatchItems)
            {
                if (patchItem.Game == "BL2") patchItem.ReadCustomPatch();
            }
            // Value reads back as 0x01, so the executable holds the disabled value at that
            // address.
            Assert.Equal(item.DisabledValue, item.Value);

            item.Value = item.EnabledValue;
            // Setting Value writes the byte at once: the file holds 0x19 before any reload.
            Assert.Equal(0x19, File.ReadAllBytes(path)[item.Address]);
            FileStreamHelper.GetMemoryStream().Dispose();
            item.ReadCustomPatch();
            Assert.Equal(0x19, item.Value);
            CustomPatchHelper.PatchItems.Remove(item);
        }

        [Fact]
        public void MissingSignatureIsNeitherReadNorWritten()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            // 256 bytes, zero after the first two, so no signature can match.
            byte[] data = new byte[0x100];
            data[0] = 0x4D;
            data[1] = 0x5A;
            File.WriteAllBytes(path, data);
            FileStreamHelper.GetMemoryStream().Dispose();

            // Reading and both writers throw ArgumentOutOfRangeException, and neither the file nor
            // the in-memory copy changes.
            Assert.Throws<ArgumentOutOfRangeException>(() => Backpack.GetBackpackInfo(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 12), 4));
            Assert.Throws<ArgumentOutOfRangeException>(() => BackpackPatch.ApplyBackpackPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 39, 39));
            Assert.Throws<ArgumentOutOfRangeException>(() => BackpackPatch.ApplyVaultPatch(PatternScanHelper.Find(GeneralScanPatterns.BackpackPattern, 0), 24, 24));
            Assert.Equal(data, File.ReadAllBytes(path));
            Assert.Equal(data, FileStreamHelper.GetMemoryStream().ToArray());

            var item = new CustomPatchItem { Address = PatternScanHelper.Find(GeneralScanPatterns.BL3Ads, 60, false) };
            item.ReadCustomPatch();
            // A custom item whose signature is missing reads as 0 instead of throwing.
            Assert.Equal(0, item.Value);
        }
    }
}
