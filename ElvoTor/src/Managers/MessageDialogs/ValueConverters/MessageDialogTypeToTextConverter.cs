/*
 * WPF value converter that turns a MessageDialogType into a localized title by looking up a fixed
 * key per type. A type without a case yields an empty string, and ConvertBack always returns null.
 * Unlike the button converter, it resolves the language manager on every access and registers a
 * new LanguageManager when none is registered yet.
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
    public class MessageDialogTypeToTextConverter : IValueConverter
    {
        private static ILanguageManager LanguageManager
        {
            get
            {
                // Each access asks the service locator again, so one conversion makes one or two
                // lookups. Only the first call that finds no manager creates and registers one,
                // and later calls reuse it. The value returned by RegisterService is discarded;
                // the manager handed back is the one read from the locator afterwards.
                if (ServiceLocator.Current.GetService<ILanguageManager>() == null)
                {
                    ILanguageManager languageManager = ServiceLocator.Current.RegisterService<ILanguageManager>(new ElvoTor.Managers.Languages.LanguageManager());
                }

                return ServiceLocator.Current.GetService<ILanguageManager>();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing to the enum means a null or non-enum value throws here rather than falling
            // to the default case.
            switch ((MessageDialogType)value)
            {
                case MessageDialogType.Error:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.Error"];
                    }
                case MessageDialogType.Question:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.Question"];
                    }
                case MessageDialogType.Information:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.Information"];
                    }
                case MessageDialogType.Warning:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.Warning"];
                    }
                case MessageDialogType.UnderConstruction:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.UnderConstruction"];
                    }
                case MessageDialogType.ReadOnlyMode:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.ReadOnlyMode"];
                    }
                case MessageDialogType.ScheduleMismatch:
                    {
                        return LanguageManager["messageDialogTypeToTextConverter.ScheduleMismatch"];
                    }
                // Dialog types without a case, or numeric values outside the enum's names, get an
                // empty title.
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// One-way only: a title cannot be mapped back to a dialog type, so null is returned.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
