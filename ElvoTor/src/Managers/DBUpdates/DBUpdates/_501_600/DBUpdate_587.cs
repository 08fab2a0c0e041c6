namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the backup reminder notifications table that the procedure of update 591 reads.
    /// </summary>
    [DBUpdateInformation(587, "Create schema backupReminderNotifications and the table BackupReminderNotifications")]
    public class DBUpdate_587 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_587()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "backupReminderNotifications");
            this.CreateTable(connection, "backupReminderNotifications", "BackupReminderNotifications", "[ID] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [ReminderDateTime] DATETIME NOT NULL, [Status] TINYINT NOT NULL");
            this.CreatePrimaryKeyForTable(connection, "backupReminderNotifications", "BackupReminderNotifications", "ID");
        }
    }
}
