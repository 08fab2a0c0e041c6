/*
 * Formats a key's hand-in date for bindings, taking either a key object or a bare DateTime. In
 * both converters DateTime.MinValue means no date and shows the localized not-available label.
 * Real dates are formatted by DateAndTimeUtils.PrintDateAndTime. The language manager is fetched
 * lazily from the service locator and cached per converter class.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ValueConverters.DateAndTime {

    /// <summary>
    /// Accepts the list adapters, which expose HandInDateTime directly, and the ElectronicKey and
    /// MechanicalKey model objects, which hold it under HandOut. A date appears only while the
    /// key's status is HandedOut.
    /// </summary>
    public class KeyListHandInDateTimeToStringConverter : IValueConverter {

        static ILanguageManager LanguageManager {
            get {
                if (languageManager == null) languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return languageManager;
            }
        } static ILanguageManager languageManager;

        public KeyListHandInDateTimeToStringConverter() : base() {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Null, unknown types and keys that are not handed out all end as an empty string, so
            // only handed-out keys show any text.
            if (value == null) return "";
            if (value is KeyListItemMechanicalKeyAdapter) { KeyListItemMechanicalKeyAdapter key = (KeyListItemMechanicalKeyAdapter) value;
                // Example: a handed-out mechanical adapter whose HandInDateTime is
                // DateTime.MinValue returns the not-available label; with a real date it returns
                // the printed date.
                if (key.Status == KeyStatus.HandedOut) {
                    DateTime handInDateTime = key.HandInDateTime;
                    if (key.HandInDateTime == DateTime.MinValue) return LanguageManager["Labels_NotAvailable"];
                    return new DateAndTimeUtils().PrintDateAndTime(key.HandInDateTime);
                }
            }
            if (value is KeyListItemElectronicKeyAdapter) { KeyListItemElectronicKeyAdapter key = (KeyListItemElectronicKeyAdapter) value;
                if (key.Status == KeyStatus.HandedOut) {
                    DateTime handInDateTime = key.HandInDateTime;
                    if (key.HandInDateTime == DateTime.MinValue) return LanguageManager["Labels_NotAvailable"];
                    return new DateAndTimeUtils().PrintDateAndTime(key.HandInDateTime);
                }
            }
            if (value is ElectronicKey) { ElectronicKey key = (ElectronicKey) value;
                // Model keys read the date through HandOut, so HandOut must be non-null whenever
                // the status is HandedOut.
                if (key.Status == KeyStatus.HandedOut) {
                    DateTime handInDateTime = key.HandOut.HandInDateTime;
                    if (key.HandOut.HandInDateTime == DateTime.MinValue) return LanguageManager["Labels_NotAvailable"];
                    return new DateAndTimeUtils().PrintDateAndTime(key.HandOut.HandInDateTime);
                }
            }
            if (value is MechanicalKey) { MechanicalKey key = (MechanicalKey) value;
                if (key.Status == KeyStatus.HandedOut) {
                    DateTime handInDateTime = key.HandOut.HandInDateTime;
                    if (key.HandOut.HandInDateTime == DateTime.MinValue) return LanguageManager["Labels_NotAvailable"];
                    return new DateAndTimeUtils().PrintDateAndTime(key.HandOut.HandInDateTime);
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Binds straight to a DateTime. A null value, including an empty nullable DateTime, or any
    /// other type returns an empty string.
    /// </summary>
    public class KeyHandInDateTimeToStringConverter : IValueConverter {

        static ILanguageManager LanguageManager {
            get {
                if (languageManager == null) languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return languageManager;
            }
        } static ILanguageManager languageManager;

        public KeyHandInDateTimeToStringConverter() : base() {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null || value.GetType() != typeof(DateTime)) return "";
            DateTime dt = (DateTime) value;
            if (dt == DateTime.MinValue) return LanguageManager["Labels_NotAvailable"];
            return new DateAndTimeUtils().PrintDateAndTime(dt);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
