/*
 * Builds a small unpatched executable for each game and version and writes it under the game's
 * file name. It starts from 0x1000 bytes of 0xCC, writes the MZ signature, and places each scan
 * pattern in its own 0x80-byte slot from 0x100 upward. The unpatched values go into the pattern's
 * wildcards or at fixed offsets around it. The version selects between the old and new pattern
 * layouts (new from Bl2 1.5.0 or TPS 1.0.7) and supplies the file version block. Tests compare
 * what the library reads against the public constants.
 */
using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Games;
using System;
using System.IO;
using System.Linq;
using System.Text;
namespace BorderlandsMTLibrary.Tests
{
    using Bl2ScanPatterns = BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns;
    using TpsScanPatterns = BorderlandsMTLibrary.TpsScanPatterns.TpsScanPatterns;

    /// <summary>
    /// Builds a small unpatched executable: each pattern of the game and version once, with the
    /// original bytes at the offsets the view models use, and a VS_FIXEDFILEINFO block.
    /// </summary>
    internal sealed class TestExecutable
    {
        /// <summary>
        /// These default caps are written at every level-check address, and RemoveLevelPatch falls
        /// back to them when there is no backup.
        /// </summary>
        public const int Bl2Cap = 80;
        public const int TpsCap = 70;
        /// <summary>
        /// Each value is stored as a 32-bit integer in this order, four for Bl2 and two for TPS.
        /// </summary>
        public static readonly int[] Bl2Currencies = { 99999999, 500, 999, 999 };
        public static readonly int[] TpsCurrencies = { 99999999, 500 };

        private readonly byte[] _data = Enumerable.Repeat((byte)0xCC, 0x1000).ToArray();
        /// <summary>
        /// Each layout places twelve patterns, so the slots end by 0x700, well before the version
        /// block at 0xF00.
        /// </summary>
        private int _next = 0x100;

        public static string Write(string directory, GamesEnum game, Version version, bool dlcLayout = false)
        {
            var exe = new TestExecutable();
            bool bl2 = game == GamesEnum.Bl2;
            // A null version counts as the old layout. For example, Bl2 1.7.0 is new and TPS 1.0.5
            // is old.
            bool newLayout = version != null && version >= (bl2 ? new Version(1, 5, 0) : new Version(1, 0, 7));
            int cap = bl2 ? Bl2Cap : TpsCap;

            // Offset 0 holds the two-byte MZ executable signature.
            exe.Set(0, 0x4D, 0x5A);
            exe.Place(bl2 ? Bl2ScanPatterns.SetCommandPattern : TpsScanPatterns.SetCommandPattern, 0xC0);
            exe.Place(bl2 ? Bl2ScanPatterns.SayCommandPattern : TpsScanPatterns.SayCommandPattern, Encoding.Unicode.GetBytes("say"));
            // ArrayLimitPattern gets 0x7E in the byte just before its start.
            exe.Set(exe.Place(GeneralScanPatterns.ArrayLimitPattern) - 1, 0x7E);
            exe.Place(GeneralScanPatterns.WeaponSanityPattern, 0x74);
            exe.Place(GeneralScanPatterns.ItemSanityPattern, 0x75, 0x10);
            exe.Set(exe.Place(GeneralScanPatterns.BL3Ads) + 60, 0x01);

            // The backpack wildcards take 0, 0 and 39. The integer 39 goes 12 bytes in, and 24
            // goes at two offsets that differ by game.
            int backpack = exe.Place(GeneralScanPatterns.BackpackPattern, 0, 0, 39);
            exe.Set(backpack + 12, BitConverter.GetBytes(39));
            exe.Set(backpack + (bl2 ? 42 : 39), 24);
            exe.Set(backpack + (bl2 ? 46 : 43), 24);

            if (bl2)
            {
                // The four Bl2 integers (16 bytes) fill the currency pattern's wildcards in order.
                exe.Place(Bl2ScanPatterns.CurrencyPattern, Bl2Currencies.SelectMany(BitConverter.GetBytes).ToArray());
            }
            else if (newLayout)
            {
                exe.Place(TpsScanPatterns.CurrencyPatternWildcardUHD, TpsCurrencies.SelectMany(BitConverter.GetBytes).ToArray());
            }
            else
            {
                // Old TPS stores cash and moonstone in the eight bytes before the pattern, which
                // is why the tests search with offset -8.
                exe.Set(exe.Place(TpsScanPatterns.CurrencyPattern) - 8, TpsCurrencies.SelectMany(BitConverter.GetBytes).ToArray());
            }

            if (!newLayout)
            {
                // The two bytes before the console-message pattern differ by game.
                exe.Set(exe.Place(bl2 ? Bl2ScanPatterns.ArrayLimitConsoleMessagePattern : TpsScanPatterns.ArrayLimitConsoleMessagePattern) - 2,
                    bl2 ? new byte[] { 0x0F, 0x8C } : new byte[] { 0xCC, 0x7C });
                // In the old layout the cap goes one byte before the first check and 11 bytes past
                // the other two.
                exe.Set(exe.Place(bl2 ? Bl2ScanPatterns.LevelCheck1Pattern : TpsScanPatterns.LevelCheck1Pattern) - 1, (byte)cap);
                exe.Set(exe.Place(GeneralScanPatterns.LevelCheck2Pattern) + 11, (byte)cap);
                exe.Set(exe.Place(bl2 ? Bl2ScanPatterns.LevelCheckEnemyScalingPattern : TpsScanPatterns.LevelCheckEnemyScalingPattern) + 11, (byte)cap);
            }
            else
            {
                if (bl2)
                {
                    exe.Place(Bl2ScanPatterns.ArrayLimitConsoleMessagePatternWildCard, 0x05, 0x8C);
                    // In the newer Bl2 layout the wildcards take the replacement bytes and the
                    // enemy-scaling cap directly.
                    exe.Place(Bl2ScanPatterns.LevelCheckEnemyScalingPatternWildcard, 0x0C, (byte)cap);
                }
                else
                {
                    exe.Set(exe.Place(TpsScanPatterns.ArrayLimitConsoleMessagePattern) - 1, 0x7C);
                    exe.Set(exe.Place(TpsScanPatterns.LevelCheckEnemyScalingPattern) + 11, (byte)cap);
                }
                if (dlcLayout)
                {
                    // The DLC variant is placed instead of the normal first level check, never
                    // alongside it.
                    exe.Place(Bl2ScanPatterns.LevelCheck1PatternDLCWildcard, 0, 0, (byte)cap);
                }
                else
                {
                    exe.Place(bl2 ? Bl2ScanPatterns.LevelCheck1PatternWildcard : TpsScanPatterns.LevelCheck1PatternWildcard, 0, 0, (byte)cap);
                }
                // The second check's cap moves to 13 bytes past its pattern in the new layout,
                // compared with 11 in the old.
                exe.Set(exe.Place(GeneralScanPatterns.LevelCheck2Pattern) + 13, (byte)cap);
            }

            if (version != null)
            {
                // This is the VS_FIXEDFILEINFO header at 0xF00, followed by the version words.
                exe.Set(0xF00, 0xBD, 0x04, 0xEF, 0xFE, 0x00, 0x00, 0x01, 0x00);
                // For 1.8.4 this stores (1 << 16) | 8, which is 0x00010008.
                exe.Set(0xF08, BitConverter.GetBytes((version.Major << 16) | version.Minor));
                // An unset Build or Revision is -1 and is clamped to 0, so 1.8.4 stores
                // 0x00040000.
                exe.Set(0xF0C, BitConverter.GetBytes((Math.Max(version.Build, 0) << 16) | Math.Max(version.Revision, 0)));
            }

            string path = Path.Combine(directory, bl2 ? "Borderlands2.exe" : "BorderlandsPreSequel.exe");
            File.WriteAllBytes(path, exe._data);
            return path;
        }

        /// <summary>
        /// Writes the pattern at the next free place, its wildcards taken from fill in order (0
        /// once fill runs out), and returns where it starts.
        /// </summary>
        private int Place(string pattern, params byte[] fill)
        {
            // The slot starts at _next, and every call advances 0x80 however long the pattern is.
            int start = _next;
            int filled = 0;
            string[] bytes = pattern.Split(' ');
            for (int i = 0; i < bytes.Length; i++)
            {
                // Each "??" takes the next fill byte, or 0 once fill is exhausted. Every other
                // token is parsed as hex.
                _data[start + i] = bytes[i] == "??"
                    ? (filled < fill.Length ? fill[filled++] : (byte)0)
                    : Convert.ToByte(bytes[i], 16);
            }
            _next += 0x80;
            return start;
        }

        private void Set(int address, params byte[] bytes)
        {
            // Set can overwrite bytes that Place wrote, and the last write wins.
            bytes.CopyTo(_data, address);
        }
    }
}
