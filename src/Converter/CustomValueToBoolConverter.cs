using BorderlandsMTLibrary;
using System;
using System.Globalization;

namespace BorderlandsHexMultitool.Converter
{
    public class CustomValueToBoolConverter : BaseValueConverter<CustomValueToBoolConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && (int)value == (parameter as CustomPatchItem).DisabledValue)
            {
                return false;
            }

            return true;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value is bool && !(bool)value)
                {
                    (parameter as CustomPatchItem).Value = (parameter as CustomPatchItem).DisabledValue;
                }
                else
                {
                    (parameter as CustomPatchItem).Value = (parameter as CustomPatchItem).EnabledValue;
                }
            }

            return (parameter as CustomPatchItem).Value;
        }
    }
}
