/*
 * WPF value converter that turns a MessageDialogButtonType into a caption by looking up a fixed
 * key per type in the language manager. A type without a case yields an empty string. Conversion
 * is one-way, since ConvertBack always returns null.
 */
using ElvoTor.Managers.MessageDialogs.Types;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.MessageDialogs.ValueConverters
{
    public class MessageDialogButtonTypeToTextConverter : IValueConverter
    {
        /// <summary>
        /// Initialized once when the class's static members are first touched. Whatever the service
        /// locator returns at that moment is kept for the rest of the process, so a language
        /// manager registered later is not picked up.
        /// </summary>
        private static readonly ILanguageManager m_languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

        private static ILanguageManager LanguageManager
        {
            get
            {
                return m_languageManager;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed to the enum. A null value or a value of another type throws
            // here instead of reaching the default case.
            switch ((MessageDialogButtonType)value)
            {
                case MessageDialogButtonType.OK:
                    {
                        return LanguageManager["messageDialog.OK"];
                    }
                case MessageDialogButtonType.Cancel:
                    {
                        return LanguageManager["messageDialog.Cancel"];
                    }
                case MessageDialogButtonType.Yes:
                    {
                        return LanguageManager["messageDialog.Yes"];
                    }
                case MessageDialogButtonType.No:
                    {
                        return LanguageManager["messageDialog.No"];
                    }
                case MessageDialogButtonType.Continue:
                    {
                        return LanguageManager["messageDialog.Continue"];
                    }
                case MessageDialogButtonType.Retry:
                    {
                        return LanguageManager["messageDialog.Retry"];
                    }
                case MessageDialogButtonType.Select:
                    {
                        return LanguageManager["messageDialog.Select"];
                    }
                case MessageDialogButtonType.KeepSchedule:
                    {
                        return LanguageManager["messageDialog.KeepSchedule"];
                    }
                case MessageDialogButtonType.UpdateFromKey:
                    {
                        return LanguageManager["messageDialog.UpdateFromKey"];
                    }
                // Any enum value without a case, for example a newly added button type, shows an
                // empty caption rather than failing.
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// The binding can only go from button type to text; writing text back gives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
