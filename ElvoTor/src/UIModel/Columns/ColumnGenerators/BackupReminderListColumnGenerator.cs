/*
 * Supplies the column definitions for the backup reminder list. AvailableColumns and
 * DefaultColumns each build a new collection of three ColumnsInformation entries, with header text
 * read from the inherited LanguageManager under the key formed from the column identifier plus ".
 * Header". The two methods currently return the same entries in the same order, so editing one
 * without the other makes the default layout differ from the offered set.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class BackupReminderListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Holds no state; every list is built fresh on each call.
        /// </summary>
        public BackupReminderListColumnGenerator()
        {

        }

        /// <summary>
        /// Widths add up to 150 + 100 + 150 = 400. The date entry is the only one given a converter
        /// type and visibilitySelectable false; the other two leave those to the constructor's
        /// defaults.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new(Columns.BackupReminderList_SystemNumber, Columns.BackupReminderList_SystemNumber,
                    150, LanguageManager[$"{Columns.BackupReminderList_SystemNumber}. Header"]),
                 new(Columns.BackupReminderList_SystemProject, Columns.BackupReminderList_SystemProject,
                    100, LanguageManager[$"{Columns.BackupReminderList_SystemProject}. Header"]),
                new( Columns.BackupReminderList_Date, Columns.BackupReminderList_Date, 
                    150, LanguageManager[$"{Columns.BackupReminderList_Date}. Header"],
                    typeof(DateTimeToStringConverter), visibilitySelectable: false),
            };
        }

        /// <summary>
        /// Rebuilt on each call, so a caller that edits the returned collection does not affect
        /// what later calls return.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new(Columns.BackupReminderList_SystemNumber, Columns.BackupReminderList_SystemNumber,
                    150, LanguageManager[$"{Columns.BackupReminderList_SystemNumber}. Header"]),
                 new(Columns.BackupReminderList_SystemProject, Columns.BackupReminderList_SystemProject,
                    100, LanguageManager[$"{Columns.BackupReminderList_SystemProject}. Header"]),
                new( Columns.BackupReminderList_Date, Columns.BackupReminderList_Date, 
                    150, LanguageManager[$"{Columns.BackupReminderList_Date}. Header"],
                    typeof(DateTimeToStringConverter), visibilitySelectable: false),
            };
        }
    }
}
