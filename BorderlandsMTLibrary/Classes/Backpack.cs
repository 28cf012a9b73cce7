namespace BorderlandsMTLibrary.Classes
{
    /// <summary>
    /// Reads the backpack and vault values.
    /// </summary>
    public static class Backpack
    {
        /// <summary>The little-endian value of length bytes (1 to 4) at the address.</summary>
        public static int GetBackpackInfo(int address, int length)
        {
            byte[] bytes = FileStreamHelper.ReadBytes(address, length);
            int value = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }
    }
}
