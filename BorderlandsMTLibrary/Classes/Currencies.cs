using BorderlandsMTLibrary.Helpers;
using System;

namespace BorderlandsMTLibrary.Classes
{
    /// <summary>
    /// Reads the currency limits of the selected game from its block of int32 values.
    /// </summary>
    public class Currencies
    {
        public enum Targets
        {
            Cash,
            Eridium,
            Seraph,
            Torgue,
            Moonstone
        }

        private static readonly Targets[] Bl2Block = { Targets.Cash, Targets.Eridium, Targets.Seraph, Targets.Torgue };
        private static readonly Targets[] TpsBlock = { Targets.Cash, Targets.Moonstone };

        /// <summary>The block address of the last read.</summary>
        public int LastAddress { get; private set; }

        public int GetCurrency(Targets target)
        {
            int index = Array.IndexOf(FileStreamHelper.IsBl2Selected ? Bl2Block : TpsBlock, target);
            if (index < 0)
            {
                throw new ArgumentException($"{target} is not a currency of {FileStreamHelper.SelectedGame}.", nameof(target));
            }

            LastAddress = PatternScanHelper.addressCollection.CurrencyAddress;
            return BitConverter.ToInt32(FileStreamHelper.ReadBytes(LastAddress, 4, 4 * index), 0);
        }
    }
}
