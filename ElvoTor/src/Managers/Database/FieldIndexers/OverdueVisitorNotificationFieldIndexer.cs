/*
 * Reads overdue-visitor notification rows into OverdueVisitorNotification objects, using the four
 * column ordinals that GenerateFieldIndexes caches by name beforehand.
 */
namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class OverdueVisitorNotificationFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDPerson = -1;
        public int Status = -1;
        public int ID = -1;

        public OverdueVisitorNotificationFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked; the other three ordinals are assumed to be set by the
                // same GenerateFieldIndexes call.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDPerson  = rows.GetFieldIndex("IDPerson");
            Status = rows.GetFieldIndex("Status");
            ID = rows.GetFieldIndex("ID");
        }

        public ElvoTor.DataModel.OverdueVisitorNotification Read(Interfaces.IDatabaseRows rows)
        {
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                // The person id column feeds the model's ID, while the table's ID column feeds
                // IDNotification; for example, IDPerson 7 and ID 30 give ID 7 and IDNotification
                // 30. Status is a byte cast to NotificationStatus.
                return
                    new ElvoTor.DataModel.OverdueVisitorNotification
                    {
                        IDSystem = rows.GetInteger(IDSystem),
                        ID = rows.GetInteger(IDPerson),
                        IDNotification = rows.GetInteger(ID),
                        Status = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(Status)
                    };
            }
        }
        #endregion
    }
}
