/*
 * Shows a cylinder status as text through CylinderConversions.CylinderStatusToString, and the
 * conversion is one-way.
 */
using ElvoTor.Conversions;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Cylinders
{
    public class CylinderStatusToStringConverter : IValueConverter
    {
        public CylinderStatusToStringConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type test turns null or anything but a boxed CylinderStatus into an empty
            // string before the cast.
            if (value == null || value.GetType() != typeof(CylinderStatus))
            {
                return "";
            }
            return CylinderConversions.CylinderStatusToString((CylinderStatus)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
