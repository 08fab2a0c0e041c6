using ElvoTor.DataModel.SubModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Firmwares
{
    /// <summary>
    /// Displays a firmware version as major.minor.stamp. Null or other input shows as an empty
    /// string.
    /// </summary>
    public class FirmwareVersionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is FirmwareVersion firmwareVersion))
            {
                return "";
            }
            return firmwareVersion.Major.ToString() + "." + firmwareVersion.Minor.ToString() + "." + firmwareVersion.Stamp.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
