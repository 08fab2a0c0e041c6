using ElvoTor.Conversions;
using ElvoTor.DataModel.SubModel.Person;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Persons
{
    /// <summary>
    /// Displays a person status as text through PersonConversions. Null or other input shows as an empty string.
    /// </summary>
    public class PersonStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(PersonStatus))
            {
                return "";
            }
            return PersonConversions.PersonStatusToString((PersonStatus)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
