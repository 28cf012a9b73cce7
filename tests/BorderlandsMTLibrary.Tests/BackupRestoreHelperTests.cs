/*
 * Checks the whole-file backup cycle. Restoring fails while no backup exists, CreateFileBackup
 * copies the executable to Borderlands2.bk under Home, and restoring puts the original bytes back
 * over a file cut down to two bytes.
 */
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using System;
using System.IO;
using Xunit;

namespace BorderlandsMTLibrary.Tests
{
    public class BackupRestoreHelperTests : EngineTest
    {
        [Fact]
        public void BackupIsRestoredOverAChangedExecutable()
        {
            string path = Open(GamesEnum.Bl2, new Version(1, 8, 4));
            byte[] original = File.ReadAllBytes(path);
            Assert.False(BackupRestoreHelper.RestoreFileBackup(path));

            Assert.True(BackupRestoreHelper.CreateFileBackup(path));
            Assert.Equal(original, File.ReadAllBytes(Path.Combine(Home, "Borderlands2.bk")));
            File.WriteAllBytes(path, new byte[] { 0x4D, 0x5A });

            Assert.True(BackupRestoreHelper.RestoreFileBackup(path));
            Assert.Equal(original, File.ReadAllBytes(path));
        }
    }
}
