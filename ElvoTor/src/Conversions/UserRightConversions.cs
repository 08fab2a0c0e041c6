/*
 * Turns a user-right item type into the display text for that right. UserRightTypeToName gets the
 * ILanguageManager from ServiceLocator.Current and reads its indexer with a fixed text key for
 * each enum value. A language manager must therefore be registered with the service locator before
 * the method is called. UserRightTypeToDescription takes the same type, reads no state and returns
 * an empty string. Neither method keeps state between calls, so they can be called in any order.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class UserRightConversions
    {
        /// <summary>
        /// Returns the localized name of a right by looking up one text key in the language
        /// manager. For example, UserRightItemType.CylinderLost reads the key "CylinderLost". The
        /// manager is fetched from the service locator inside each case, so every call does a fresh
        /// lookup and nothing is cached here.
        /// </summary>
        public static string UserRightTypeToName(UserRightItemType type)
        {
            // Each case's key matches the enum member's name, with one exception: ApproverSetting.
            // A new enum member needs its own case here, or it falls through to the default.
            switch (type)
            {
                case UserRightItemType.KeyList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["KeyList"];
                case UserRightItemType.ExportKeyList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["ExportKeyList"];
                case UserRightItemType.PrintKeyList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["PrintKeyList"];
                case UserRightItemType.PrintKeyReport:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["PrintKeyReport"];
                case UserRightItemType.SelfCreatedKeys:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["SelfCreatedKeys"];
                case UserRightItemType.KeyAuditTrail:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["KeyAuditTrail"];
                case UserRightItemType.KeyEvent:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["KeyEvent"];
                case UserRightItemType.Validity:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["Validity"];
                case UserRightItemType.KeyLost:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["KeyLost"];
                case UserRightItemType.KeyBroken:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["KeyBroken"];
                case UserRightItemType.CylinderList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["CylinderList"];
                case UserRightItemType.ExportCylinderList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["ExportCylinderList"];
                case UserRightItemType.PrintCylinderList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["PrintCylinderList"];
                case UserRightItemType.PrintCylinderReport:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["PrintCylinderReport"];
                case UserRightItemType.SelfCreatedCylinders:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["SelfCreatedCylinders"];
                case UserRightItemType.CylinderAuditTrail:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["CylinderAuditTrail"];
                case UserRightItemType.CylinderEvent:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["CylinderEvent"];
                case UserRightItemType.ReprogramCylinder:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["ReprogramCylinder"];
                case UserRightItemType.CylinderLost:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["CylinderLost"];
                case UserRightItemType.CylinderBroken:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["CylinderBroken"];
                case UserRightItemType.LockChart:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["LockChart"];
                case UserRightItemType.PrintLockChart:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["PrintLockChart"];
                case UserRightItemType.JobList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["JobList"];
                case UserRightItemType.SendJobsToCKey:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["SendJobsToCKey"];
                case UserRightItemType.PersonsList:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["PersonsList"];
                case UserRightItemType.ImportPerson:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["ImportPerson"];
                case UserRightItemType.ExportPerson:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["ExportPerson"];
                case UserRightItemType.Settings:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["Settings"];
                // The key here is "ApproverSettings", with a trailing s that the enum member
                // ApproverSetting lacks, so the translation entry must use the plural key.
                case UserRightItemType.ApproverSetting:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["ApproverSettings"];
                case UserRightItemType.CKeyHandInOutListLostBroken:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["CKeyHandInOutListLostBroken"];
                case UserRightItemType.HandInOutUserKey:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["HandInOutUserKey"];
                case UserRightItemType.Maintenance:
                    return ServiceLocator.Current.GetService<ILanguageManager>()["Maintenance"];
                // Any value not listed above, including an integer cast to the enum outside its
                // members, returns an empty string rather than throwing, so a caller gets no error
                // for an unmapped right.
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Returns string.Empty for every input, and the type argument is not read.
        /// </summary>
        public static string UserRightTypeToDescription(UserRightItemType type)
        {
            return string.Empty;
        }
    }
}
