using ElvoTor.Conversions;
using ElvoTor.Types.CKeys;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.CKeys
{
    /// <summary>
    /// Displays a C-Key type as text through CKeysConversions. Null or other input shows as an empty string.
    /// </summary>
    public class CKeyTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(CKeyType))
            {
                return "";
            }
            return CKeysConversions.CKeyTypeToString((CKeyType)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
