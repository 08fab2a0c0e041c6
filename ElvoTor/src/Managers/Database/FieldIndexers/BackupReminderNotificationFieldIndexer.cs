/*
 * Turns rows of a backup-reminder notification query into BackupReminderNotification objects.
 * GenerateFieldIndexes looks up each column ordinal by name once and caches it in the int fields,
 * so it must run before Read, which then pulls every value by those cached ordinals.
 */
namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class BackupReminderNotificationFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int Status = -1;
        public int ID = -1;
        public int ReminderDateTime = -1;

        public BackupReminderNotificationFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, and -1 is its starting value, so this becomes true once
                // GenerateFieldIndexes has stored any other ordinal for it.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            Status = rows.GetFieldIndex("Status");
            ID = rows.GetFieldIndex("ID");
            ReminderDateTime = rows.GetFieldIndex("ReminderDateTime");
        }

        public ElvoTor.DataModel.BackupReminderNotification Read(Interfaces.IDatabaseRows rows)
        {
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                // Status is read as a byte and cast to NotificationStatus; a C# enum cast also
                // accepts bytes that match no named member.
                return
                    new ElvoTor.DataModel.BackupReminderNotification
                    {
                        IDSystem = rows.GetInteger(IDSystem),
                        ID = rows.GetInteger(ID),
                        Status = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(Status),
                        ReminderDateTime = rows.GetDateTime(ReminderDateTime)
                    };
            }
        }
        #endregion
    }
}
