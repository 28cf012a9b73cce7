namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// Lifts the array limit: the limit check's condition byte and the jump over the console
    /// message about it. The view models set both addresses.
    /// </summary>
    public static class ArrayLimitPatch
    {
        private const byte LimitRemoved = 0x75;
        private const byte LimitOriginal = 0x7E;

        public static int ArrayLimitAddress { get; set; }
        public static int ArrayLimitMessageAddress { get; set; }

        /// <summary>0x75 while the limit is lifted, 0x7E for the original.</summary>
        public static int ReadArrayLimitStatus()
        {
            return FileStreamHelper.ReadBytes(ArrayLimitAddress, 1)[0];
        }

        public static void SetArrayLimit()
        {
            // The jump over the message becomes one that is always taken: jno near in
            // Borderlands 2, jmp short in the Pre-Sequel.
            Write(LimitRemoved, FileStreamHelper.IsBl2Selected ? (byte)0x81 : (byte)0xEB);
        }

        public static void RestoreArrayLimit()
        {
            // jl near in Borderlands 2, jl short in the Pre-Sequel.
            Write(LimitOriginal, FileStreamHelper.IsBl2Selected ? (byte)0x8C : (byte)0x7C);
        }

        private static void Write(byte status, byte message)
        {
            FileStreamHelper.WriteBytes(ArrayLimitAddress, new[] { status });
            FileStreamHelper.WriteBytes(ArrayLimitMessageAddress, new[] { message });
        }
    }
}
