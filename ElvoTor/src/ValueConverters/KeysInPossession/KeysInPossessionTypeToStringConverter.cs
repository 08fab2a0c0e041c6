using ElvoTor.Conversions;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.KeysInPossession
{
    /// <summary>
    /// Displays a kind of key in possession as text through KeysInPossessionConversions. Null or other input shows as an empty string.
    /// </summary>
    public class KeysInPossessionTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(KeysInPossessionListItemType))
            {
                return "";
            }
            return KeysInPossessionConversions.KeysInPossessionListItemTypeToString((KeysInPossessionListItemType)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
