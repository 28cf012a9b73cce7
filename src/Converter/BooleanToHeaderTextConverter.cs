using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Games;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace BorderlandsHexMultitool.Converter
{
    public class BooleanToHeaderTextConverter : BaseValueConverter<BooleanToHeaderTextConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(bool)value)
            {
                if (((string)parameter) == "MaxLevel")
                {
                    if (FileStreamHelper.CurrentVersionBL2 >= Bl2Versions.V1_8_4)
                    {
                        return "Level (Max: 90)";
                    }
                    else
                    {
                        return "Level (Max: 92)";
                    }
                }

                return "Backpack (Max: 255)";
            }

            if (((string)parameter) == "MaxLevel")
            {
                return "Level (Max: 255) - Unlocked!";
            }

            return "Backpack (Max: 100000) - Unlocked!";

        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
