using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Helpers;
using System.Linq;

namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// Bypasses the sanity checks that drop modded weapons and items.
    /// </summary>
    public static class SanityCheckPatch
    {
        private static readonly byte[] WeaponOriginal = { 0x74 };
        private static readonly byte[] WeaponBypass = { 0xEB };
        private static readonly byte[] ItemOriginal = { 0x75, 0x10 };
        private static readonly byte[] ItemBypass = { 0x90, 0x90 };

        /// <summary>True while the weapon bypass is on.</summary>
        public static bool WeaponSanityStatus()
        {
            return FileStreamHelper.ReadBytes(WeaponAddress, 1).SequenceEqual(WeaponBypass);
        }

        /// <summary>True while the item bypass is on.</summary>
        public static bool ItemSanityStatus()
        {
            return GetItemSanityBytes().SequenceEqual(ItemBypass);
        }

        public static void EnableWeaponBypass()
        {
            FileStreamHelper.WriteBytes(WeaponAddress, WeaponBypass);
        }

        public static void DisableWeaponBypass()
        {
            FileStreamHelper.WriteBytes(WeaponAddress, WeaponOriginal);
        }

        public static void EnableItemBypass()
        {
            FileStreamHelper.WriteBytes(ItemAddress, ItemBypass);
        }

        /// <summary>
        /// Writes back the backup's original bytes, or the built-in originals without one.
        /// </summary>
        public static void DisableItemBypass(Patch backup)
        {
            FileStreamHelper.WriteBytes(ItemAddress, backup?.OriginalBytes ?? ItemOriginal);
        }

        /// <summary>The item check's bytes as they are now.</summary>
        public static byte[] GetItemSanityBytes()
        {
            return FileStreamHelper.ReadBytes(ItemAddress, ItemOriginal.Length);
        }

        private static int WeaponAddress => PatternScanHelper.Find(GeneralScanPatterns.WeaponSanityPattern, 2);
        private static int ItemAddress => PatternScanHelper.Find(GeneralScanPatterns.ItemSanityPattern, 2);
    }
}
