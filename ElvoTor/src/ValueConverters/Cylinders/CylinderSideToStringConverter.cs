using ElvoTor.Conversions;
using ElvoTor.Types.Cylinders;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Cylinders
{
    /// <summary>
    /// Displays a cylinder side as text through CylinderConversions. Null or other input shows as an empty string.
    /// </summary>
    public class CylinderSideToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(CylinderSide))
            {
                return "";
            }
            return CylinderConversions.CylinderSideToString((CylinderSide)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
