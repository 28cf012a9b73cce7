using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// The console patch (set and say commands) and the console key in WillowInput.ini.
    /// </summary>
    public static class MiscPatches
    {
        private const string ConsoleKeyEntry = "ConsoleKey=";
        private const string ConsoleSection = "[Engine.Console]";
        private static readonly SetPatch Set = new SetPatch();
        private static readonly SayPatch Say = new SayPatch();

        /// <summary>The key the views last selected.</summary>
        public static string BLConsoleKey { get; set; }

        /// <summary>The byte at the set address: 0xC0 while unpatched.</summary>
        public static int GetSetCommandPatchStatus(int address)
        {
            return FileStreamHelper.ReadBytes(address, 1)[0];
        }

        public static void PatchSetCommand(int address)
        {
            FileStreamHelper.WriteBytes(address, Set.PatchedBytes);
        }

        public static void RestoreSetCommand(int address)
        {
            FileStreamHelper.WriteBytes(address, Set.OriginalBytes);
        }

        public static void PatchSayCommand(int address)
        {
            FileStreamHelper.WriteBytes(address, Say.PatchedBytes);
        }

        public static void RestoreSayCommand(int address)
        {
            FileStreamHelper.WriteBytes(address, Say.OriginalBytes);
        }

        /// <summary>
        /// The ConsoleKey value of the selected game's WillowInput.ini ("Undefine" when no key is
        /// bound); empty when there is none.
        /// </summary>
        public static string GetConsoleKey()
        {
            string path = GetWillowInputPath();
            if (!File.Exists(path))
            {
                return string.Empty;
            }

            string line = File.ReadAllLines(path)
                .FirstOrDefault(x => x.StartsWith(ConsoleKeyEntry, StringComparison.OrdinalIgnoreCase));
            return line?.Substring(ConsoleKeyEntry.Length).Trim() ?? string.Empty;
        }

        /// <summary>
        /// Writes the ConsoleKey line, under [Engine.Console] when the file has none yet. True
        /// when written.
        /// </summary>
        public static bool SetConsoleKey(string key)
        {
            try
            {
                string path = GetWillowInputPath();
                List<string> lines = File.ReadAllLines(path).ToList();
                int index = lines.FindIndex(x => x.StartsWith(ConsoleKeyEntry, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    index = lines.FindIndex(x => x.Trim().Equals(ConsoleSection, StringComparison.OrdinalIgnoreCase)) + 1;
                    if (index == 0)
                    {
                        return false;
                    }
                    lines.Insert(index, string.Empty);
                }

                lines[index] = ConsoleKeyEntry + key;
                File.WriteAllLines(path, lines);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static string GetWillowInputPath()
        {
            string game = FileStreamHelper.IsBl2Selected ? "Borderlands 2" : "Borderlands The Pre-Sequel";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "My Games", game, "WillowGame", "Config", "WillowInput.ini");
        }
    }
}
