using BorderlandsMTLibrary.Games;
using System.Windows;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace BorderlandsHexMultitool.Converter
{
    public class BooleanToHeadTextMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var elem = values[1] as FrameworkElement;

            if (!(bool)values[0])
            {
                if (((string)parameter) == "MaxLevel")
                {
                    if (BorderlandsMTLibrary.FileStreamHelper.CurrentVersionBL2 >= Bl2Versions.V1_8_4)
                    {
                        (elem as IntegerUpDown).Maximum = 90;
                        return "Level (Max: 90)";
                    }
                    else
                    {
                        (elem as IntegerUpDown).Maximum = 92;
                        return "Level (Max: 92)";
                    }
                }

                return "Backpack (Max: 255)";
            }

            if (((string)parameter) == "MaxLevel")
            {
                (elem as IntegerUpDown).Maximum = 255;
                return "Level (Max: 255) - Unlocked!";
            }

            return "Backpack (Max: 100000) - Unlocked!";

        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
