/*
 * Turns a MessageDialogType into the caption shown by a binding. Information and Warning give
 * German words, and the other cases give English ones. Any value without a case gives an empty
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WPFInstaller.Managers.MessageDialogs.Types;

namespace WPFInstaller.Managers.MessageDialogs.ValueConverters
{
    public class MessageDialogTypeToTextConverter : IValueConverter
    {
        //Convert
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws on a null value or a boxed value of another type.
            switch ((MessageDialogType) value)
            {
                case MessageDialogType.Error:
                    return "Error";
                case MessageDialogType.Question:
                    return "Question";
                case MessageDialogType.Information:
                    return "Mitteilung";
                case MessageDialogType.Warning:
                    return "Warnung";
                case MessageDialogType.UnderConstruction:
                    return "Under Construction";
                case MessageDialogType.ReadOnlyMode:
                    return "Read only Mode";
                default:
                    return "";
            }
        }

        //Convert Back
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning null means only source-to-target conversion is supported.
            return null;
        }
    }
}
