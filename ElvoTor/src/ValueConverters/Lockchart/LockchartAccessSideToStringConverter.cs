using ElvoTor.Conversions;
using ElvoTor.Types.Lockchart;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// Displays a lockchart access side as text through LockchartConversions. Null or other input shows as an empty string.
    /// </summary>
    public class LockchartAccessSideToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(LockchartAccessSide))
            {
                return "";
            }
            return LockchartConversions.LockchartAccessSideToString((LockchartAccessSide)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
