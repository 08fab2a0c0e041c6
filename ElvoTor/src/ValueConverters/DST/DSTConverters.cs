/*
 * Turns the states of a DST update run into localized text for bindings. Each converter maps one
 * enum to label keys through a language manager it resolves lazily from the service locator.
 * Several states reuse the UpdateFirmware label keys, so editing those texts also changes what
 * appears here. Null, values of any other type, and enum members without a case become an empty
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.DST;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ValueConverters.DST {

    public class UpdateDSTStatusToStringConverter : IValueConverter {

        /// <summary>
        /// The manager is resolved on first use and then kept in a static field, so all instances
        /// of this converter class share one. It is fetched when a conversion first needs it, not
        /// in the constructor.
        /// </summary>
        static ILanguageManager LanguageManager {
            get {
                if (languageManager == null) languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return languageManager;
            }
        } static ILanguageManager languageManager;

        public UpdateDSTStatusToStringConverter() : base() {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The exact-type check accepts only a boxed UpdateDSTStatus. An int holding the same
            // number, or null, gives an empty string instead of failing at the cast.
            if (value == null || value.GetType() != typeof(UpdateDSTStatus)) return "";
            switch ((UpdateDSTStatus) value) {

                // InsertKey, RemoveKey and RemoveWrongKey use UpdateFirmware label keys; only
                // Updating and FixData have DST-specific keys.
                case UpdateDSTStatus.InsertKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_InsertKey"];

                case UpdateDSTStatus.Updating:
                    return LanguageManager["Labels_DST_Status_Updating"];

                case UpdateDSTStatus.RemoveKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_RemoveKey"];

                case UpdateDSTStatus.RemoveWrongKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_RemoveWrongKey"];

                case UpdateDSTStatus.FixData:
                    return LanguageManager["Labels_DST_Status_FixData"];

                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    public class UpdateDSTActionToStringConverter : IValueConverter {

        /// <summary>
        /// This cache is separate from the status converter's, although both resolve the same
        /// service.
        /// </summary>
        static ILanguageManager LanguageManager {
            get {
                if (languageManager == null) languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return languageManager;
            }
        } static ILanguageManager languageManager;

        public UpdateDSTActionToStringConverter() : base() {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Same exact-type guard as the status converter. All three cases use UpdateFirmware
            // action labels, and any other member yields an empty string.
            if (value == null || value.GetType() != typeof(UpdateDSTAction)) return "";
            switch ((UpdateDSTAction) value) {

                case UpdateDSTAction.InsertKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_InsertKey"];

                case UpdateDSTAction.UpdatedInsertNextKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatedInsertNextKey"];

                case UpdateDSTAction.NotUpdatedInsertNextKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_NotUpdatedInsertNextKey"];

                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
