/*
 * Supplies localized text for four things shown about a job: its status, its type, the reason it
 * was created and its outcome. Each method is an independent switch from an enum value to a label
 * key in the language manager, which is fetched from the service locator on first use and cached
 * statically. None of the methods throws for an unknown value; each returns an empty string
 * instead, so an enum member without a case shows as blank.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Telerik.Windows.Controls;

namespace ElvoTor.Conversions
{
    public static class JobConversions
    {
        private static ILanguageManager _languageManager;
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        /// <summary>
        /// Only three statuses have text; any other status displays as empty.
        /// </summary>
        public static string JobStatusToString(JobStatus status)
        {
            switch (status)
            {
                case JobStatus.Pending:
                    return languageManager["LBL_JOB_STATUS_PENDING"];
                case JobStatus.Planned:
                    return languageManager["LBL_JOB_STATUS_PLANNED"];
                case JobStatus.SentToController:
                    return languageManager["LBL_JOB_STATUS_SENT_TO_CONTROLLER"];
            }

            return "";
        }

        public static string JobTypeToString(JobType type)
        {
            switch (type)
            {
                case JobType.AuditTrail:
                    return languageManager["LBL_JOB_TYPE_AUDIT_TRAIL"];
                case JobType.Authorizations:
                    // Authorization jobs use the access label key.
                    return languageManager["LBL_JOB_TYPE_ACCESS"];
                case JobType.Reprogram:
                    return languageManager["LBL_JOB_TYPE_REPROGRAM"];
                case JobType.Validity:
                    return languageManager["LBL_JOB_TYPE_VALIDITY"];
                case JobType.Schedule:
                    return languageManager["LBL_JOB_TYPE_SCHEDULE"];
            }

            return "";
        }

        public static string JobReasonToString(JobReason reason)
        {
            switch (reason)
            {
                case JobReason.AddElectronicKeyPermission:
                    return languageManager["LBL_JOB_REASON_ADD_ELECTRONIC_KEY_PERMISSION"];
                case JobReason.ReadAuditTrail:
                    return languageManager["LBL_JOB_REASON_READ_AUDIT_TRAIL"];
                case JobReason.RemoveElectronicKeyPermission:
                    return languageManager["LBL_JOB_REASON_REMOVE_ELECTRONIC_KEY_PERMISSION"];
                case JobReason.AddKeyGroupPermission:
                    return languageManager["LBL_JOB_REASON_ADD_KEY_GROUP_PERMISSION"];
                case JobReason.RemoveKeyGroupPermission:
                    return languageManager["LBL_JOB_REASON_REMOVE_KEY_GROUP_PERMISSION"];
                // Shares its key with JobType.Reprogram, so editing that label text changes both
                // the type and the reason display.
                case JobReason.Reprogramming:
                    return languageManager["LBL_JOB_TYPE_REPROGRAM"];
                // The key puts CYLINDER before SET_PERMISSIONS, the reverse of the enum name,
                // which matters when searching the resources for it.
                case JobReason.SetCylinderPermissions:
                    return languageManager["LBL_JOB_REASON_CYLINDER_SET_PERMISSIONS"];
                case JobReason.SwitchAuditTrail:
                    return languageManager["LBL_JOB_REASON_SWITCH_AUDIT_TRAIL"];
                case JobReason.SynchronizeCOptions:
                    return languageManager["LBL_JOB_REASON_SYNCHRONIZE_C_OPTIONS"];
                case JobReason.UpdateSchedule:
                    return languageManager["LBL_JOB_REASON_UPDATE_SCHEDULE"];
                case JobReason.UpdateValidity:
                    return languageManager["LBL_JOB_REASON_UPDATE_VALIDITY"];
            }

            return "";
        }

        public static string JobResultToString(JobResult result)
        {
            switch (result)
            {
                case JobResult.Completed:
                    return languageManager["LBL_JOB_RESULT_COMPLETED"];
                // NotCompleted and NotExecuted map to separate keys, so the two outcomes stay
                // distinct on screen.
                case JobResult.NotCompleted:
                    return languageManager["LBL_JOB_RESULT_NOT_COMPLETED"];
                case JobResult.NotExecuted:
                    return languageManager["LBL_JOB_RESULT_NOT_EXECUTED"];
            }

            // Fallback for values outside the three listed results.
            return "";
        }
    }
}
