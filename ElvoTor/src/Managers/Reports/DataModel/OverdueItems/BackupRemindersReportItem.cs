/*
 * Turns a backup reminder notification into three display strings for an overdue-items report: the
 * system number and project of the reminder's system, and the reminder time. DateAndTimeUtils
 * formats that time as the date with a short time. All values are copied once in the constructor,
 * and the setters only skip assignments that would change nothing.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DateAndTimes;

namespace ElvoTor.Managers.Reports.DataModel.OverdueItems
{
    public class BackupRemindersReportItem
    {
        private string systemNumber = "";
        private string project = "";
        private string reminderDateTime = "";

        public BackupRemindersReportItem(BackupReminderNotification backupReminder)
        {
            // Requires backupReminder and its System to be non-null, or construction throws.
            SystemNumber = backupReminder.System.SystemNumber;
            Project = backupReminder.System.Project;
            ReminderDateTime = new DateAndTimeUtils().PrintDateAndShortTime(backupReminder.ReminderDateTime);
        }

        public string SystemNumber
        {
            get
            {
                return systemNumber;
            }

            set
            {
                if (systemNumber == value) return;

                systemNumber = value;
            }
        }

        public string Project
        {
            get
            {
                return project;
            }

            set
            {
                if (project == value) return;

                project = value;
            }
        }

        public string ReminderDateTime
        {
            get
            {
                return reminderDateTime;
            }

            set
            {
                if (reminderDateTime == value) return;

                reminderDateTime = value;
            }
        }
    }
}
