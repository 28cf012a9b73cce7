using System;
using System.Globalization;
using System.IO;

namespace BorderlandsHexMultitool.Converter
{
    public class FileExistsToBoolConverter : BaseValueConverter<FileExistsToBoolConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (((string)parameter) == "Restore")
            {
                return File.Exists(value?.ToString().Replace(".exe", ".bk"));
            }
            return File.Exists((string)value);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
