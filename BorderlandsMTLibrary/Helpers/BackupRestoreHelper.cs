using System;
using System.IO;

namespace BorderlandsMTLibrary.Helpers
{
    /// <summary>
    /// Copies an executable to the .bk file beside it and back.
    /// </summary>
    public static class BackupRestoreHelper
    {
        public static bool CreateFileBackup(string path)
        {
            return Copy(path, path?.Replace(".exe", ".bk"));
        }

        /// <summary>False when there is no backup to restore.</summary>
        public static bool RestoreFileBackup(string path)
        {
            string backup = path?.Replace(".exe", ".bk");
            return File.Exists(backup) && Copy(backup, path);
        }

        private static bool Copy(string source, string destination)
        {
            try
            {
                File.Copy(source, destination, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
