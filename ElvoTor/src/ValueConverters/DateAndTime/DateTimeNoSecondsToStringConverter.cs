using ElvoTor.Utils.DateAndTimes;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.DateAndTime
{
    /// <summary>
    /// Displays a date and time without seconds as text through DateAndTimeUtils. Null or other input shows as an empty string.
    /// </summary>
    public class DateTimeNoSecondsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(DateTime))
            {
                return "";
            }
            return new DateAndTimeUtils().PrintDateAndShortTime((DateTime)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
