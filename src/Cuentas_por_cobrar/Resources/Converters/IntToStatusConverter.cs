/*
 * Maps a numeric status code to a Spanish label for one-way WPF binding; converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cuentas_por_cobrar.Resources.Converters
{
    public class IntToStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed short matches. An int or other numeric type, null, or a short outside
            // 0–3 all fall through to "No reconocido".
            if(value is short intValue)
            {
                switch(intValue)
                {
                    case 0:
                        return "Sin Despachar";
                    case 1:
                        return "Despacho Parcial";
                    case 2:
                        return "Completado";
                    case 3:
                        return "Fact. Devuelta";

                }


            }
            return "No reconocido";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
