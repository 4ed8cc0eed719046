/*
 * WPF multi-binding converter that returns true only when the first two bound values are both
 * non-null and equal by Equals. Fewer than two values, or a null among the first two, gives false,
 * and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cuentas_por_cobrar.Resources.Converters
{
    public class EqualityToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
                return false;

            if (values[0] == null || values[1] == null)
                return false;

            // Values after the second are ignored, and the first value's Equals decides, so a
            // boxed int 1 and a boxed long 1 compare unequal.
            return values[0].Equals(values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
