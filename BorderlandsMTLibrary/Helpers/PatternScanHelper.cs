using BorderlandsMTLibrary.Classes;
using System;
using System.IO;
using System.Linq;

namespace BorderlandsMTLibrary.Helpers
{
    /// <summary>
    /// Finds byte signatures in the selected executable.
    /// </summary>
    public static class PatternScanHelper
    {
        /// <summary>
        /// The addresses found for the selected game; replaced when the game changes.
        /// </summary>
        public static AddressCollection addressCollection = new AddressCollection();

        /// <summary>
        /// Finds a pattern of space-separated hex bytes, where ?? matches any byte, and returns
        /// the match plus offset, or 0 when there is no match. With fromEnd the last match is
        /// taken instead of the first.
        /// </summary>
        public static int Find(string pattern, int offset, bool fromEnd = false)
        {
            MemoryStream stream = FileStreamHelper.GetMemoryStream();
            int[] bytes = pattern.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x == "??" ? -1 : Convert.ToInt32(x, 16))
                .ToArray();
            int match = IndexOf(stream.GetBuffer(), (int)stream.Length, bytes, fromEnd);
            return match < 0 ? 0 : match + offset;
        }

        private static int IndexOf(byte[] data, int length, int[] pattern, bool fromEnd)
        {
            // Candidates are found by the first fixed byte of the pattern, then checked in full.
            int anchor = Array.FindIndex(pattern, x => x >= 0);
            byte anchorByte = (byte)pattern[anchor];
            int lastStart = length - pattern.Length;
            int start = fromEnd ? lastStart : 0;
            while (start >= 0 && start <= lastStart)
            {
                int hit = fromEnd
                    ? Array.LastIndexOf(data, anchorByte, start + anchor, start + 1)
                    : Array.IndexOf(data, anchorByte, start + anchor, lastStart - start + 1);
                if (hit < 0)
                {
                    return -1;
                }

                start = hit - anchor;
                if (Matches(data, start, pattern))
                {
                    return start;
                }
                start += fromEnd ? -1 : 1;
            }
            return -1;
        }

        private static bool Matches(byte[] data, int start, int[] pattern)
        {
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] >= 0 && data[start + i] != pattern[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
