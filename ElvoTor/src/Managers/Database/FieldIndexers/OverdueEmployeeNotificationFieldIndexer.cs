/*
 * Reads overdue-employee notification rows into OverdueEmployeeNotification objects, after
 * GenerateFieldIndexes has cached the four column ordinals by name.
 */
namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class OverdueEmployeeNotificationFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDPerson = -1;
        public int Status = -1;
        public int ID = -1;

        public OverdueEmployeeNotificationFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // IDSystem alone decides readiness; it is -1 until GenerateFieldIndexes has stored
                // an ordinal for it.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDPerson = rows.GetFieldIndex("IDPerson");
            Status = rows.GetFieldIndex("Status");
            ID = rows.GetFieldIndex("ID");
        }

        public ElvoTor.DataModel.OverdueEmployeeNotification Read(Interfaces.IDatabaseRows rows)
        {
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                // The names cross over here: the model's ID gets the IDPerson column and its
                // IDNotification gets the table's ID column. A row with ID 5 and IDPerson 12
                // therefore yields ID 12 and IDNotification 5.
                return
                    new ElvoTor.DataModel.OverdueEmployeeNotification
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
