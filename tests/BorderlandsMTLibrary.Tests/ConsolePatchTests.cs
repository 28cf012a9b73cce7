/*
 * Tests that the console unlock is detected, applied and undone in a generated executable, and
 * that the console key is read from and written to WillowInput.ini under the temporary home. The
 * unlock has two parts: the set-command byte at SetAddress and the six bytes of the UTF-16 "say"
 * string at SayAddress. ReadConsoleStatus combines both checks. After each patch the test disposes
 * the cached stream, so the next read loads the bytes that were written to disk.
 */
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using BorderlandsMTLibrary.Patches;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace BorderlandsMTLibrary.Tests
{
    public class ConsolePatchTests : EngineTest
    {
        [Theory]
        [InlineData(GamesEnum.Bl2)]
        [InlineData(GamesEnum.BlTps)]
        public void ConsolePatchIsReadPatchedFromTheReloadedFileAndRestored(GamesEnum game)
        {
            // Open writes a fresh executable and a new AddressCollection, so SetAddress and
            // SayAddress refer to this file.
            string path = Open(game, new Version(1, 0, 0));
            byte[] original = File.ReadAllBytes(path);
            // TestExecutable puts 0xC0 into the set pattern's wildcard, and 0xC0 is the unpatched
            // status.
            Assert.Equal(0xC0, MiscPatches.GetSetCommandPatchStatus(PatternScanHelper.addressCollection.SetAddress));
            // "say" in UTF-16 takes six bytes, which is why ReadSayBytes reads exactly six.
            Assert.Equal("say", Encoding.Unicode.GetString(ReadSayBytes()));
            Assert.False(ReadConsoleStatus());

            MiscPatches.PatchSetCommand(PatternScanHelper.addressCollection.SetAddress);
            MiscPatches.PatchSayCommand(PatternScanHelper.addressCollection.SayAddress);
            // Dropping the cached stream makes GetMemoryStream load the file again, so the status
            // check sees the patched bytes.
            FileStreamHelper.GetMemoryStream().Dispose();
            Assert.True(ReadConsoleStatus());

            MiscPatches.RestoreSetCommand(PatternScanHelper.addressCollection.SetAddress);
            MiscPatches.RestoreSayCommand(PatternScanHelper.addressCollection.SayAddress);
            Assert.False(ReadConsoleStatus());
            // Restoring both patches must give back the file byte for byte, not just a false
            // status.
            Assert.Equal(original, File.ReadAllBytes(path));
        }

        [Fact]
        public void ConsoleKeyIsWrittenAndReadBack()
        {
            Open(GamesEnum.BlTps, new Version(1, 0, 7));
            // The key is read as stored, even a value such as "Undefine".
            string ini = WriteWillowInput("Borderlands The Pre-Sequel", "[Engine.Console]", "ConsoleKey=Undefine", "TypeKey=Tilde");
            Assert.Equal("Undefine", MiscPatches.GetConsoleKey());

            Assert.True(MiscPatches.SetConsoleKey("F6"));
            Assert.Equal("F6", MiscPatches.GetConsoleKey());
            // SetConsoleKey replaces the value in place and keeps every other line in its order.
            Assert.Equal(new[] { "[Engine.Console]", "ConsoleKey=F6", "TypeKey=Tilde" }, File.ReadAllLines(ini));
        }

        [Fact]
        public void ConsoleKeyWithoutAnEntryIsEmptyAndIsAddedToTheConsoleSection()
        {
            Open(GamesEnum.Bl2, new Version(1, 0, 0));
            // With no WillowInput.ini written yet, the key reads as empty and setting it reports
            // false.
            Assert.Equal(string.Empty, MiscPatches.GetConsoleKey());
            Assert.False(MiscPatches.SetConsoleKey("F6"));

            string ini = WriteWillowInput("Borderlands 2", "[Engine.PlayerInput]", "[Engine.Console]", "TypeKey=Tilde");
            Assert.Equal(string.Empty, MiscPatches.GetConsoleKey());
            Assert.True(MiscPatches.SetConsoleKey("F6"));
            // The missing entry is inserted directly after the [Engine.Console] header, before
            // TypeKey, and not at the end of the file.
            Assert.Equal(new[] { "[Engine.PlayerInput]", "[Engine.Console]", "ConsoleKey=F6", "TypeKey=Tilde" }, File.ReadAllLines(ini));
        }

        /// <summary>The check of Bl2ViewModel.GetConsoleStatus.</summary>
        private static bool ReadConsoleStatus()
        {
            int statusSet = MiscPatches.GetSetCommandPatchStatus(PatternScanHelper.addressCollection.SetAddress);
            // Both parts must be patched: if the set byte is changed but "say" is still present,
            // the result is false.
            return statusSet != 0xC0 && ReadSayBytes().SequenceEqual(new byte[6]);
        }

        private static byte[] ReadSayBytes()
        {
            // leaveOpen is true so that disposing the reader does not close the shared cached
            // stream that later calls reuse.
            using (BinaryReader reader = new BinaryReader(FileStreamHelper.GetMemoryStream(), Encoding.UTF8, true))
            {
                reader.BaseStream.Position = PatternScanHelper.addressCollection.SayAddress;
                return reader.ReadBytes(6);
            }
        }

        private string WriteWillowInput(string game, params string[] lines)
        {
            // This is the config folder under the temporary Home where GetConsoleKey and
            // SetConsoleKey look, as these tests show.
            string folder = Path.Combine(Home, "Documents", "My Games", game, "WillowGame", "Config");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "WillowInput.ini");
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
