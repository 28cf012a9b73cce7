using BorderlandsMTLibrary.ExtensionMethods;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using System;
using System.IO;

namespace BorderlandsMTLibrary
{
    /// <summary>
    /// Holds the executable paths and the selected game, and keeps the selected executable in
    /// memory. Patches write to the file on disk and to that copy, so the next read sees them.
    /// </summary>
    public static class FileStreamHelper
    {
        /// <summary>
        /// The signature of the VS_FIXEDFILEINFO block; the struct version follows it, then the
        /// file version's most and least significant dwords.
        /// </summary>
        private const string FixedFileInfoSignature = "BD 04 EF FE";

        /// <summary>
        /// The file version of each entry of Bl2Versions and TpsVersions, in the same order.
        /// </summary>
        private static readonly Version[] Bl2Releases =
        {
            new Version(1, 0, 0, 0), new Version(1, 3, 1, 0), new Version(1, 5, 0, 0),
            new Version(1, 7, 0, 0), new Version(1, 8, 4, 0)
        };
        private static readonly Version[] TpsReleases =
        {
            new Version(1, 0, 0, 0), new Version(1, 0, 5, 0), new Version(1, 0, 7, 0)
        };

        private static GamesEnum _selectedGame;
        private static string _bl2Path;
        private static string _blTpsPath;
        private static MemoryStream _memoryStream;

        /// <summary>
        /// Raised when the selected game or an executable path changes; the loaded copy is
        /// dropped by then, and the view models replace the addresses they found.
        /// </summary>
        public static event EventHandler<GameInfoChangedEventArgs> OnSelectedGameChanged;

        public static string Bl2Path
        {
            get => _bl2Path;
            set => ChangeGameInfo(ref _bl2Path, value);
        }

        public static string BlTpsPath
        {
            get => _blTpsPath;
            set => ChangeGameInfo(ref _blTpsPath, value);
        }

        public static string Bl3Path { get; set; }

        public static GamesEnum SelectedGame
        {
            get => _selectedGame;
            set => ChangeGameInfo(ref _selectedGame, value);
        }

        internal static bool IsBl2Selected => SelectedGame == GamesEnum.Bl2;

        public static Version BL2Version => ReadVersion(GamesEnum.Bl2);
        public static Version BLTPSVersion => ReadVersion(GamesEnum.BlTps);
        public static Bl2Versions CurrentVersionBL2 => (Bl2Versions)MapVersion(BL2Version, Bl2Releases);
        public static TpsVersions CurrentVersionTPS => (TpsVersions)MapVersion(BLTPSVersion, TpsReleases);

        /// <summary>
        /// The selected game's executable, read on first use and again once the copy was
        /// disposed. Null when that game has no path.
        /// </summary>
        public static MemoryStream GetMemoryStream()
        {
            if (_memoryStream == null || !_memoryStream.CanRead)
            {
                string path = GetPath(SelectedGame);
                if (string.IsNullOrEmpty(path))
                {
                    return null;
                }

                byte[] bytes = File.ReadAllBytes(path);
                _memoryStream = new MemoryStream(bytes, 0, bytes.Length, true, true);
            }

            return _memoryStream;
        }

        /// <summary>
        /// True while another handle holds the selected executable. The copy in memory holds none.
        /// </summary>
        public static bool IsFileInUse()
        {
            try
            {
                using (new FileStream(GetPath(SelectedGame), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Reads at offset from the address a pattern was found at; 0, Find's answer for a
        /// missing signature, is refused.
        /// </summary>
        internal static byte[] ReadBytes(int address, int count, int offset = 0)
        {
            RefuseMissingSignature(address);
            return GetMemoryStream().ReadBytesAt(address + offset, count);
        }

        /// <summary>
        /// Writes at offset from the address a pattern was found at; 0, Find's answer for a
        /// missing signature, is refused before anything is written.
        /// </summary>
        internal static void WriteBytes(int address, byte[] bytes, int offset = 0)
        {
            RefuseMissingSignature(address);
            using (FileStream file = new FileStream(GetPath(SelectedGame), FileMode.Open, FileAccess.Write, FileShare.Read))
            {
                file.WriteBytesAt(address + offset, bytes);
            }
            GetMemoryStream().WriteBytesAt(address + offset, bytes);
        }

        private static void RefuseMissingSignature(int address)
        {
            if (address == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(address), "The patch's signature was not found in the executable.");
            }
        }

        private static void ChangeGameInfo<T>(ref T field, T value)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            _memoryStream?.Dispose();
            _memoryStream = null;
            OnSelectedGameChanged?.Invoke(null, new GameInfoChangedEventArgs());
        }

        private static string GetPath(GamesEnum game)
        {
            return game == GamesEnum.Bl2 ? Bl2Path : BlTpsPath;
        }

        /// <summary>
        /// The file version from the loaded bytes; null when the game is not the selected one or
        /// the executable has no version block.
        /// </summary>
        private static Version ReadVersion(GamesEnum game)
        {
            if (game != SelectedGame || GetMemoryStream() == null)
            {
                return null;
            }

            // The version resource sits near the end of the file, so the last match is taken.
            int address = PatternScanHelper.Find(FixedFileInfoSignature, 8, true);
            if (address == 0)
            {
                return null;
            }

            byte[] block = ReadBytes(address, 8);
            if (block.Length < 8)
            {
                return null;
            }

            uint mostSignificant = BitConverter.ToUInt32(block, 0);
            uint leastSignificant = BitConverter.ToUInt32(block, 4);
            return new Version((int)(mostSignificant >> 16), (int)(mostSignificant & 0xFFFF),
                (int)(leastSignificant >> 16), (int)(leastSignificant & 0xFFFF));
        }

        /// <summary>
        /// The latest known release that is not newer than the file version, or -1.
        /// </summary>
        private static int MapVersion(Version version, Version[] releases)
        {
            if (version == null)
            {
                return -1;
            }

            int index = releases.Length - 1;
            while (index >= 0 && releases[index] > version)
            {
                index--;
            }
            return index;
        }
    }
}
