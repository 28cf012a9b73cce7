/*
 * Finds the set, say and currency addresses of the selected game by pattern scan on first read and
 * caches each in a nullable field, so later reads skip the scan. The pattern and offset depend on
 * IsBl2Selected and, for the Pre-Sequel currency block, on the executable version. Cached values
 * are not refreshed when the game changes; the whole collection must be replaced.
 */
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;

namespace BorderlandsMTLibrary.Classes
{
    using Bl2ScanPatterns = BorderlandsMTLibrary.Bl2ScanPatterns.Bl2ScanPatterns;
    using TpsScanPatterns = BorderlandsMTLibrary.TpsScanPatterns.TpsScanPatterns;

    /// <summary>
    /// Addresses found from the selected game's patterns on first read, kept until the
    /// collection is replaced.
    /// </summary>
    public class AddressCollection
    {
        /// <summary>
        /// Null means not scanned yet; a cached 0, Find's answer for no match, counts as scanned
        /// and is never retried.
        /// </summary>
        private int? _setAddress;
        private int? _sayAddress;
        private int? _currencyAddress;

        public int SetAddress
        {
            get
            {
                if (_setAddress == null)
                {
                    _setAddress = FileStreamHelper.IsBl2Selected
                        ? PatternScanHelper.Find(Bl2ScanPatterns.SetCommandPattern, 4)
                        : PatternScanHelper.Find(TpsScanPatterns.SetCommandPattern, 4);
                }
                return _setAddress.Value;
            }
        }

        public int SayAddress
        {
            get
            {
                if (_sayAddress == null)
                {
                    // The Pre-Sequel pattern puts the name 16 bytes past the match, against 10 for
                    // Borderlands 2.
                    _sayAddress = FileStreamHelper.IsBl2Selected
                        ? PatternScanHelper.Find(Bl2ScanPatterns.SayCommandPattern, 10)
                        : PatternScanHelper.Find(TpsScanPatterns.SayCommandPattern, 16);
                }
                return _sayAddress.Value;
            }
        }

        /// <summary>
        /// The currency limit block: four int32 in Borderlands 2, cash and moonstone in the
        /// Pre-Sequel, whose block moved with the UHD layout.
        /// </summary>
        public int CurrencyAddress
        {
            get
            {
                if (_currencyAddress == null)
                {
                    if (FileStreamHelper.IsBl2Selected)
                    {
                        _currencyAddress = PatternScanHelper.Find(Bl2ScanPatterns.CurrencyPattern, 8);
                    }
                    else if (FileStreamHelper.CurrentVersionTPS >= TpsVersions.V1_0_7)
                    {
                        // From V1_0_7 on, the block starts at the match itself; an Unknown version
                        // (-1) falls through to the older pattern.
                        _currencyAddress = PatternScanHelper.Find(TpsScanPatterns.CurrencyPatternWildcardUHD, 0);
                    }
                    else
                    {
                        // The older pattern matches 8 bytes after the block's start, so the
                        // address steps back 8.
                        _currencyAddress = PatternScanHelper.Find(TpsScanPatterns.CurrencyPattern, -8);
                    }
                }
                return _currencyAddress.Value;
            }
        }
    }
}
