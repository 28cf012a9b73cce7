/*
 * Tests several FileStreamHelper behaviours on generated executables: mapping file versions to
 * known releases, caching and reloading the memory stream, raising OnSelectedGameChanged only on
 * real changes, and detecting a file held open by another handle. It also tests
 * PatternScanHelper.Find on hand-written bytes. Each test starts from EngineTest.Open and then
 * changes a path, the selected game or the file contents, checking what the helpers report
 * afterwards.
 */
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using System;
using System.IO;
using Xunit;

namespace BorderlandsMTLibrary.Tests
{
    using TpsScanPatterns = BorderlandsMTLibrary.TpsScanPatterns.TpsScanPatterns;

    public class FileStreamHelperTests : EngineTest
    {
        [Theory]
        [InlineData("1.3.1.0", Bl2Versions.V1_3_1)]
        [InlineData("1.5.0.0", Bl2Versions.V1_5_0)]
        [InlineData("1.9.2.7", Bl2Versions.V1_8_4)]
        [InlineData("0.9.0.0", Bl2Versions.Unknown)]
        public void FileVersionMapsToTheLatestKnownRelease(string version, Bl2Versions expected)
        {
            Open(GamesEnum.Bl2, Version.Parse(version));
            // BL2Version gives the full four-part file version from the version block, unaffected
            // by the release mapping.
            Assert.Equal(Version.Parse(version), FileStreamHelper.BL2Version);
            Assert.Equal(expected, FileStreamHelper.CurrentVersionBL2);
        }

        [Fact]
        public void ExecutableWithoutVersionBlockHasNoVersion()
        {
            // A null version makes TestExecutable write no version block, so no version can be
            // read.
            Open(GamesEnum.BlTps, null);
            Assert.Null(FileStreamHelper.BLTPSVersion);
            Assert.Equal(TpsVersions.Unknown, FileStreamHelper.CurrentVersionTPS);
        }

        [Fact]
        public void StreamIsLoadedAgainAfterItWasDisposed()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            MemoryStream first = FileStreamHelper.GetMemoryStream();
            // Repeated calls return the same cached instance until it is disposed.
            Assert.Same(first, FileStreamHelper.GetMemoryStream());

            first.Dispose();
            // After disposal the next call reads the file again, so the three bytes written here
            // become the stream's content.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, FileStreamHelper.GetMemoryStream().ToArray());

            FileStreamHelper.Bl2Path = null;
            // With no path for the selected game, GetMemoryStream returns null.
            Assert.Null(FileStreamHelper.GetMemoryStream());
        }

        [Fact]
        public void PathChangeRaisesTheEventAndTheOtherExecutableGetsItsOwnAddresses()
        {
            Open(GamesEnum.BlTps, new Version(1, 0, 5));
            var currencies = new Currencies();
            // Reading a currency here fills the addresses for the 1.0.5 file before the path
            // changes.
            currencies.GetCurrency(Currencies.Targets.Cash);
            string other = Path.Combine(Home, "other");
            Directory.CreateDirectory(other);
            string tps = TestExecutable.Write(other, GamesEnum.BlTps, new Version(1, 0, 7));
            int raised = 0;
            // As the view models' handlers do.
            EventHandler<GameInfoChangedEventArgs> handler = (source, e) =>
            {
                raised++;
                // Resetting the collection, as the view model handlers do, forces a rescan for the
                // new file.
                PatternScanHelper.addressCollection = new AddressCollection();
            };
            FileStreamHelper.OnSelectedGameChanged += handler;
            try
            {
                FileStreamHelper.BlTpsPath = tps;
                // Assigning the same path a second time must not raise the event again, so raised
                // ends at 1.
                FileStreamHelper.BlTpsPath = tps;
            }
            finally
            {
                FileStreamHelper.OnSelectedGameChanged -= handler;
            }

            Assert.Equal(1, raised);
            // Moonstone is read from the UHD layout address of the 1.0.7 file, which shows the
            // stream was reloaded and the addresses rescanned.
            Assert.Equal(TestExecutable.TpsCurrencies[1], currencies.GetCurrency(Currencies.Targets.Moonstone));
            Assert.Equal(PatternScanHelper.Find(TpsScanPatterns.CurrencyPatternWildcardUHD, 0), currencies.LastAddress);
        }

        [Fact]
        public void GameChangeRaisesTheEventAndLoadsTheOtherExecutable()
        {
            Open(GamesEnum.Bl2, new Version(1, 8, 4));
            string tps = TestExecutable.Write(Home, GamesEnum.BlTps, new Version(1, 0, 5));
            FileStreamHelper.BlTpsPath = tps;
            // Loading the Bl2 stream first means the game switch below has to replace it.
            FileStreamHelper.GetMemoryStream();
            int raised = 0;
            EventHandler<GameInfoChangedEventArgs> handler = (source, e) => raised++;
            FileStreamHelper.OnSelectedGameChanged += handler;
            try
            {
                FileStreamHelper.SelectedGame = GamesEnum.BlTps;
                FileStreamHelper.SelectedGame = GamesEnum.BlTps;
            }
            finally
            {
                FileStreamHelper.OnSelectedGameChanged -= handler;
            }

            Assert.Equal(1, raised);
            // After the switch the stream holds the TPS file, and its version maps to V1_0_5.
            Assert.Equal(File.ReadAllBytes(tps), FileStreamHelper.GetMemoryStream().ToArray());
            Assert.Equal(TpsVersions.V1_0_5, FileStreamHelper.CurrentVersionTPS);
        }

        [Fact]
        public void FileIsInUseWhileAnotherHandleHoldsIt()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            FileStreamHelper.GetMemoryStream();
            // A loaded stream does not hold the file, so it is not reported as in use.
            Assert.False(FileStreamHelper.IsFileInUse());
            // A second handle that allows only shared reads makes IsFileInUse true until the using
            // block releases it.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.True(FileStreamHelper.IsFileInUse());
            }
            Assert.False(FileStreamHelper.IsFileInUse());
        }

        [Fact]
        public void FindMatchesWildcardsAndGivesZeroWhenAbsent()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            byte[] data = new byte[64];
            // The wildcard pattern matches at both 8 and 40, because only the second bytes differ.
            new byte[] { 0x11, 0x22, 0x33, 0x44 }.CopyTo(data, 8);
            new byte[] { 0x11, 0x99, 0x33, 0x44 }.CopyTo(data, 40);
            File.WriteAllBytes(path, data);
            FileStreamHelper.GetMemoryStream().Dispose();

            // The first match is at 8, and the offset of 2 gives 10.
            Assert.Equal(8 + 2, PatternScanHelper.Find("11 ?? 33 44", 2));
            // With true the match at 40 is used instead, and the offset of -1 gives 39.
            Assert.Equal(40 - 1, PatternScanHelper.Find("11 ?? 33 44", -1, true));
            // Only offset 40 has 0x99 after its first byte, so the leading wildcard matches there,
            // giving 40 + 1 = 41.
            Assert.Equal(40 + 1, PatternScanHelper.Find("?? 99 33", 1));
            // No match returns 0 itself, not 0 plus the offset.
            Assert.Equal(0, PatternScanHelper.Find("11 ?? 33 45", 2));
        }
    }
}
