using ElvoTor.Conversions;
using ElvoTor.Types.Keys;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Keys
{
    /// <summary>
    /// Displays a key device type as text through KeyConversions. Null or other input shows as an empty string.
    /// </summary>
    public class KeyDeviceTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(KeyDeviceType))
            {
                return "";
            }
            return KeyConversions.KeyDeviceTypeToString((KeyDeviceType)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
