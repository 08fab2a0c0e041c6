using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ValueConverters.Systems
{
    /// <summary>
    /// Shows a system ID as the number of that system; an unknown ID shows as empty.
    /// </summary>
    public class SystemIDToNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int idSystem))
            {
                return string.Empty;
            }

            var system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(idSystem);
            return system == null ? string.Empty : system.SystemNumber;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
