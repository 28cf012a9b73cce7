/*
 * Tests PatchBackups in two ways: backups saved for one game and version are found and read back
 * intact, and a protobuf body sent as base64, with encoded names and version, decodes into
 * readable values. Backups live under the temporary home that EngineTest sets up, so every test
 * starts with none stored.
 */
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using ProtoBuf;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BorderlandsMTLibrary.Tests
{
    public class PatchBackupsTests : EngineTest
    {
        [Fact]
        public void BackupsAreSavedPerGameAndVersionAndReadBack()
        {
            var patchBackups = new PatchBackups("1.8.4.0");
            Assert.False(patchBackups.DoesBackupExist(GamesEnum.Bl2));
            // Before anything is saved, GetBackups returns the same instance it was called on.
            Assert.Same(patchBackups, patchBackups.GetBackups(GamesEnum.Bl2));

            patchBackups.Patches.Add(new Patch { Name = "ItemSanityCheck", OriginalBytes = new byte[] { 0x75, 0x10 }, Game = GamesEnum.Bl2 });
            // Address and a negative Offset must survive the round trip, as checked below.
            patchBackups.Patches.Add(new Patch { Name = "ArrayLimit", Address = 4096, Offset = -1, OriginalBytes = new byte[] { 0x7E } });
            // Saving for Bl2 leaves BlTps without a backup.
            patchBackups.SaveBackups(GamesEnum.Bl2);

            var stored = new PatchBackups("1.8.4.0");
            Assert.True(stored.DoesBackupExist(GamesEnum.Bl2));
            Assert.False(stored.DoesBackupExist(GamesEnum.BlTps));
            Assert.False(new PatchBackups("1.7.0.0").DoesBackupExist(GamesEnum.Bl2));
            PatchBackups read = stored.GetBackups(GamesEnum.Bl2);
            Assert.Equal("1.8.4.0", read.Version);
            // Patches are read back in the order they were added.
            Assert.Equal(new[] { "ItemSanityCheck", "ArrayLimit" }, read.Patches.Select(x => x.Name));
            Assert.Equal(new byte[] { 0x75, 0x10 }, read.Patches[0].OriginalBytes);
            Assert.Equal(4096, read.Patches[1].Address);
            Assert.Equal(-1, read.Patches[1].Offset);
        }

        [Fact]
        public void EncodedApiBackupsAreReadBackAsGetDataFromApiDoes()
        {
            // StringCoder.EncryptDecrypt is applied once to encode; applying it again decodes, as
            // the assertions below show.
            var served = new PatchBackups(StringCoder.EncryptDecrypt("1.8.4.0"));
            served.Patches.Add(new Patch { Name = StringCoder.EncryptDecrypt("MaxLevel"), OriginalBytes = new byte[] { 80, 80, 80 } });
            // The encoded name must differ from the plain one, so the decode step below is
            // actually exercised.
            Assert.NotEqual("MaxLevel", served.Patches[0].Name);
            string body;
            using (var memStream = new MemoryStream())
            {
                Serializer.Serialize(memStream, served);
                body = Convert.ToBase64String(memStream.ToArray());
            }

            PatchBackups apiCall;
            using (var memStream = new MemoryStream(Convert.FromBase64String(body)))
            {
                // Serializer.Deserialize reads the protobuf body back after base64 decoding.
                apiCall = Serializer.Deserialize<PatchBackups>(memStream);
            }
            // Each name and the version are decoded after deserializing, while OriginalBytes are
            // used as received.
            foreach (var item in apiCall.Patches)
            {
                item.Name = StringCoder.EncryptDecrypt(item.Name);
            }
            apiCall.Version = StringCoder.EncryptDecrypt(apiCall.Version);

            Assert.Equal("1.8.4.0", apiCall.Version);
            Assert.Equal("MaxLevel", apiCall.Patches.Single().Name);
            Assert.Equal(new byte[] { 80, 80, 80 }, apiCall.Patches[0].OriginalBytes);
        }
    }
}
