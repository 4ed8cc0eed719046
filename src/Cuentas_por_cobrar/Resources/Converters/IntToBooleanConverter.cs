/*
 * One-way WPF converter that maps a boxed short to true when it is non-zero; any other type,
 * including int, and null give false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cuentas_por_cobrar.Resources.Converters
{
    public class IntToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is short shortValue)
            {
                return shortValue != 0;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always yields null.
            return null;
        }
    }
}
