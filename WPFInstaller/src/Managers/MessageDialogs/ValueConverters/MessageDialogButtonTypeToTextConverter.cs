using System;
using System.Globalization;
using System.Windows.Data;
using WPFInstaller.Managers.MessageDialogs.Types;

namespace WPFInstaller.Managers.MessageDialogs.ValueConverters
{
    /// <summary>
    /// Supplies button captions for binding. Values without a case, such as Closed, give
    /// an empty caption. A null value throws on the unboxing cast, and a value of another type
    /// throws InvalidCastException.
    /// </summary>
    public class MessageDialogButtonTypeToTextConverter : IValueConverter
    {
        //Convert
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((MessageDialogButtonType) value)
            {
                case MessageDialogButtonType.OK:
                    return "OK";
                case MessageDialogButtonType.Cancel:
                    return "Cancel";
                case MessageDialogButtonType.Yes:
                    return "Yes";
                case MessageDialogButtonType.No:
                    return "No";
                case MessageDialogButtonType.Continue:
                    return "Continue";
                case MessageDialogButtonType.Retry:
                    return "Retry";
                case MessageDialogButtonType.Select:
                    return "Select";
                default:
                    return "";
            }
        }

        //Convert Back
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. Captions are never parsed back into button types.
            return null;
        }
    }
}
