using BorderlandsMTLibrary.Patches;
using System.Linq;

namespace BorderlandsMTLibrary.Classes
{
    /// <summary>
    /// The level cap: one byte at each of the two player level checks and at the enemy scaling.
    /// </summary>
    public static class PlayerLevel
    {
        private const byte Bl2DefaultCap = 80;
        private const byte TpsDefaultCap = 70;

        /// <summary>The cap at the first level check, set by LevelPatch.GetLevelInfo.</summary>
        public static int MaxLevel { get; set; }

        public static void ApplyLevelPatch(int levelCheck1, int levelCheck2, int enemyScaling, int level)
        {
            Write(new[] { levelCheck1, levelCheck2, enemyScaling }, Enumerable.Repeat((byte)level, 3).ToArray());
        }

        /// <summary>
        /// Writes back the backup's original caps, or the game's default cap without one.
        /// </summary>
        public static void RemoveLevelPatch(int levelCheck1, int levelCheck2, int enemyScaling, Patch backup)
        {
            byte defaultCap = FileStreamHelper.IsBl2Selected ? Bl2DefaultCap : TpsDefaultCap;
            Write(new[] { levelCheck1, levelCheck2, enemyScaling }, backup?.OriginalBytes ?? Enumerable.Repeat(defaultCap, 3).ToArray());
        }

        /// <summary>The three caps as they are now.</summary>
        public static byte[] GetLevelBytes()
        {
            return LevelPatch.FindLevelAddresses().Select(x => FileStreamHelper.ReadBytes(x, 1)[0]).ToArray();
        }

        private static void Write(int[] addresses, byte[] caps)
        {
            for (int i = 0; i < addresses.Length; i++)
            {
                FileStreamHelper.WriteBytes(addresses[i], new[] { caps[i] });
            }
        }
    }
}
