/*
 * Turns the progress of a firmware update into localized text for bindings: one converter handles
 * the status, the other the next action shown to the user. Each maps a member of its enum to a
 * label key made of Labels_UpdateFirmware_Status_ or Labels_UpdateFirmware_Action_ followed by the
 * member's name. The keys are looked up in a language manager resolved lazily from the service
 * locator. The DST update converters reuse several of these keys, so changing those texts changes
 * both screens. Any value that is not exactly the expected enum type, and any member without a
 * case, becomes an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ValueConverters.Firmwares {

    public class UpdateFirmwareStatusToStringConverter : IValueConverter {

        /// <summary>
        /// The manager is fetched on first access rather than in the constructor, then cached in a
        /// static field shared by all instances of this class. The action converter keeps its own
        /// separate cache.
        /// </summary>
        static ILanguageManager LanguageManager {
            get {
                if (languageManager == null) languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return languageManager;
            }
        } static ILanguageManager languageManager;

        public UpdateFirmwareStatusToStringConverter() : base() {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // GetType() must equal UpdateFirmwareStatus exactly, so null, strings and plain
            // integers give an empty string instead of an exception from the cast below.
            if (value == null || value.GetType() != typeof(UpdateFirmwareStatus)) return "";
            switch ((UpdateFirmwareStatus) value) {

                // The keys are literal strings, so renaming an enum member leaves its label key
                // unchanged. A new member needs its own case here, or it falls to default and
                // shows as empty.
                case UpdateFirmwareStatus.InsertKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_InsertKey"];

                // Most steps come in a Key form and a CKey form, and each form has its own label
                // key.
                case UpdateFirmwareStatus.InsertCKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_InsertCKey"];

                case UpdateFirmwareStatus.UpdatingKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_UpdatingKey"];

                case UpdateFirmwareStatus.UpdatingCKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_UpdatingCKey"];

                case UpdateFirmwareStatus.DownloadingCylinderFirmwareIntoCKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_DownloadingCylinderFirmwareIntoCKey"];

                case UpdateFirmwareStatus.RemoveKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_RemoveKey"];

                case UpdateFirmwareStatus.RemoveCKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_RemoveCKey"];

                case UpdateFirmwareStatus.RemoveWrongKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_RemoveWrongKey"];

                case UpdateFirmwareStatus.RemoveWrongCKey:
                    return LanguageManager["Labels_UpdateFirmware_Status_RemoveWrongCKey"];

                case UpdateFirmwareStatus.ReadResults:
                    return LanguageManager["Labels_UpdateFirmware_Status_ReadResults"];

                // An enum member with no case here shows as an empty string rather than as its
                // name.
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    public class UpdateFirmwareActionToStringConverter : IValueConverter {

        static ILanguageManager LanguageManager {
            get {
                if (languageManager == null) languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return languageManager;
            }
        } static ILanguageManager languageManager;

        public UpdateFirmwareActionToStringConverter() : base() {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Same exact-type guard as the status converter: a null or mismatched value returns an
            // empty string.
            if (value == null || value.GetType() != typeof(UpdateFirmwareAction)) return "";
            switch ((UpdateFirmwareAction) value) {

                case UpdateFirmwareAction.InsertKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_InsertKey"];

                case UpdateFirmwareAction.InsertCKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_InsertCKey"];

                // Each ToUpgradeCylinders variant of the insert, updated, not-updated and updating
                // steps maps to its own key, separate from the plain CKey step.
                case UpdateFirmwareAction.InsertCKeyToUpgradeCylinders:
                    return LanguageManager["Labels_UpdateFirmware_Action_InsertCKeyToUpgradeCylinders"];

                case UpdateFirmwareAction.UpdatedInsertNextKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatedInsertNextKey"];

                case UpdateFirmwareAction.UpdatedInsertNextCKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatedInsertNextCKey"];

                case UpdateFirmwareAction.UpdatedInsertNextCKeyToUpgradeCylinders:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatedInsertNextCKeyToUpgradeCylinders"];

                case UpdateFirmwareAction.NotUpdatedInsertNextKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_NotUpdatedInsertNextKey"];

                case UpdateFirmwareAction.NotUpdatedInsertNextCKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_NotUpdatedInsertNextCKey"];

                case UpdateFirmwareAction.NotUpdatedInsertNextCKeyToUpgradeCylinders:
                    return LanguageManager["Labels_UpdateFirmware_Action_NotUpdatedInsertNextCKeyToUpgradeCylinders"];

                // This battery case is the only failure reason with a dedicated label; other
                // unsuccessful steps use the general NotUpdated keys.
                case UpdateFirmwareAction.NotUpdatedBecauseOfBatteryInsertNextCKeyToUpgradeCylinders:
                    return LanguageManager["Labels_UpdateFirmware_Action_NotUpdatedBecauseOfBatteryInsertNextCKeyToUpgradeCylinders"];

                case UpdateFirmwareAction.UpdatingKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatingKey"];

                case UpdateFirmwareAction.UpdatingCKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatingCKey"];

                case UpdateFirmwareAction.UpdatingCKeyToUpgradeCylinders:
                    return LanguageManager["Labels_UpdateFirmware_Action_UpdatingCKeyToUpgradeCylinders"];

                case UpdateFirmwareAction.DownloadingCylinderFirmwareIntoCKey:
                    return LanguageManager["Labels_UpdateFirmware_Action_DownloadingCylinderFirmwareIntoCKey"];

                case UpdateFirmwareAction.FirmwareAndTaskDownloadedReadResults:
                    return LanguageManager["Labels_UpdateFirmware_Action_FirmwareAndTaskDownloadedReadResults"];

                case UpdateFirmwareAction.ResultsReadOK:
                    return LanguageManager["Labels_UpdateFirmware_Action_ResultsReadOK"];

                case UpdateFirmwareAction.ResultsNotReadOK:
                    return LanguageManager["Labels_UpdateFirmware_Action_ResultsNotReadOK"];

                default:
                    return "";
            }
        }

        /// <summary>
        /// ConvertBack throws, so a binding using this converter has to stay one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
