using ElvoTor.Conversions;
using ElvoTor.Types.RemotePDs;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Remote
{
    /// <summary>
    /// Displays a connection status as text through RemotePDConversions. Null or other input shows as an empty string.
    /// </summary>
    public class ConnectionStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(ConnectionStatus))
            {
                return "";
            }
            return RemotePDConversions.ConnectionStatusToString((ConnectionStatus)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
