/*
 * Binding converter that negates a boolean, and ConvertBack reuses Convert because negation undoes
 * itself.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brarelio.Common.App.Login.Converter
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A null or non-bool value fails the unboxing cast and yields true; for example, true
            // gives false and null or "yes" gives true.
            try
            {
                return !(bool) value;
            }
            catch
            {
                return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
