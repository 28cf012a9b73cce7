using System;

namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// Writes the backpack and vault values relative to the BackpackPattern match.
    /// </summary>
    public static class BackpackPatch
    {
        /// <summary>The trigger byte at +8 and the space (int32) at +12.</summary>
        public static void ApplyBackpackPatch(int address, int space, int trigger)
        {
            FileStreamHelper.WriteBytes(address, new[] { (byte)trigger }, 8);
            FileStreamHelper.WriteBytes(address, BitConverter.GetBytes(space), 12);
        }

        /// <summary>
        /// The trigger and space bytes at +42 and +46 in Borderlands 2, +39 and +43 in the
        /// Pre-Sequel.
        /// </summary>
        public static void ApplyVaultPatch(int address, int space, int trigger)
        {
            bool bl2 = FileStreamHelper.IsBl2Selected;
            FileStreamHelper.WriteBytes(address, new[] { (byte)trigger }, bl2 ? 42 : 39);
            FileStreamHelper.WriteBytes(address, new[] { (byte)space }, bl2 ? 46 : 43);
        }
    }
}
