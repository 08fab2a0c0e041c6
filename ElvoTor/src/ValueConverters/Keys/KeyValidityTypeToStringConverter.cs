/*
 * Turns a KeyValidityMode value into display text through KeyConversions. Null, or any value whose
 * exact runtime type is not KeyValidityMode, gives an empty string, and converting back throws.
 */
using ElvoTor.Conversions;
using ElvoTor.Types.Keys;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyValidityTypeToStringConverter : IValueConverter
    {
        public KeyValidityTypeToStringConverter() { }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(KeyValidityMode))
                return "";

            return KeyConversions.KeyValidityModeToString((KeyValidityMode)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }
    }
}
