using ElvoTor.Conversions;
using ElvoTor.Types.CKeys;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.CKeys
{
    /// <summary>
    /// Displays a C-Key status, or the status of a C-Key, as text through CKeysConversions. Null or
    /// other input shows as an empty string.
    /// </summary>
    public class CKeyStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ElvoTor.DataModel.CKey cKey)
            {
                value = cKey.Status;
            }
            if (value == null || value.GetType() != typeof(CKeyStatus))
            {
                return "";
            }
            return CKeysConversions.CKeyStatusToString((CKeyStatus)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
