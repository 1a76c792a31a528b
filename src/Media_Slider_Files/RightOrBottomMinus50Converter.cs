/*
 * Subtracts the second bound double and a fixed 50 from the first, giving 0.0 if either value is
 * null; converting back yields null.
 */
using System;
using System.Windows.Data;

namespace JalvoTix.Media_Slider_Files
{
    public class RightOrBottomMinus50Converter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] == null || values[1] == null)
                return 0.0;

            // The unboxing casts throw unless both values are doubles; 300 and 100 yield 150.
            var value1 = (double)values[0];
            var value2 = (double)values[1];

            return value1 - value2 - 50;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
