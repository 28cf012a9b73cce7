using BorderlandsMTLibrary.Games;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;

namespace BorderlandsMTLibrary.Classes
{
    /// <summary>
    /// The original bytes of the patches of one executable version, stored per game and version
    /// under the user's local application data.
    /// </summary>
    [ProtoContract]
    public class PatchBackups
    {
        public PatchBackups(string version)
        {
            Version = version;
        }

        private PatchBackups()
        {
        }

        [ProtoMember(1)]
        public string Version { get; set; }

        [ProtoMember(2)]
        public List<Patch> Patches { get; set; } = new List<Patch>();

        /// <summary>The stored set for this game and version, else this one.</summary>
        public PatchBackups GetBackups(GamesEnum game)
        {
            if (!DoesBackupExist(game))
            {
                return this;
            }

            using (FileStream file = File.OpenRead(GetBackupPath(game)))
            {
                return Serializer.Deserialize<PatchBackups>(file);
            }
        }

        public bool DoesBackupExist(GamesEnum game)
        {
            return File.Exists(GetBackupPath(game));
        }

        public void SaveBackups(GamesEnum game)
        {
            string path = GetBackupPath(game);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
            {
                Serializer.Serialize(file, this);
            }
        }

        private string GetBackupPath(GamesEnum game)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "BorderlandsHexMultitool", "Backups", $"{game}-{Version}.bin");
        }
    }
}
