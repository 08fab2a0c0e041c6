/*
 * Reads overdue-key notification rows into OverdueKeyNotification objects. GenerateFieldIndexes
 * caches the five column ordinals by name and must run before Read.
 */
namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class OverdueKeyNotificationFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int KeyType = -1;
        public int IDKey = -1;
        public int Status = -1;

        public OverdueKeyNotificationFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Ready once the IDSystem ordinal differs from its -1 starting value.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            KeyType = rows.GetFieldIndex("KeyType");
            IDKey = rows.GetFieldIndex("IDKey");
            Status = rows.GetFieldIndex("Status");
        }

        public ElvoTor.DataModel.OverdueKeyNotification Read(Interfaces.IDatabaseRows rows)
        {
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                // KeyType and IDKey are read first because the model takes them as constructor
                // arguments; the remaining values are set afterwards by the object initializer.
                ElvoTor.Types.Notifications.NotificationKeyType lKeyType = (ElvoTor.Types.Notifications.NotificationKeyType)rows.GetByte(KeyType);
                int lIDKey = rows.GetInteger(IDKey);
                // The table's ID column lands in IDNotification rather than in an ID property.
                // KeyType and Status are byte casts to their enums with no range check.
                return
                    new ElvoTor.DataModel.OverdueKeyNotification(lKeyType, lIDKey)
                    {
                        IDNotification = rows.GetInteger(ID),
                        IDSystem = rows.GetInteger(IDSystem),
                        Status = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(Status)
                    };
            }
        }
        #endregion
    }
}
