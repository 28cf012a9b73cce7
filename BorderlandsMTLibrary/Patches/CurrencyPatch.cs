using System;
using System.Linq;

namespace BorderlandsMTLibrary.Patches
{
    /// <summary>
    /// Writes the currency limits as little-endian int32 values from the block address.
    /// </summary>
    public static class CurrencyPatch
    {
        public static void SetBl2Currencies(int address, int cash, int eridium, int seraph, int torgue)
        {
            Write(address, cash, eridium, seraph, torgue);
        }

        public static void SetBlTpsCurrencies(int address, int cash, int moonstone)
        {
            Write(address, cash, moonstone);
        }

        private static void Write(int address, params int[] values)
        {
            FileStreamHelper.WriteBytes(address, values.SelectMany(BitConverter.GetBytes).ToArray());
        }
    }
}
