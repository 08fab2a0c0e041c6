/*
 * Maps a database row to a KeyAuditTrailItem. GenerateFieldIndexes captures each column's position
 * by name and Read builds the item from the current row through those positions, so indexes must
 * be generated first. Unlike the cylinder audit trail reader, every column here, including
 * IDRemotePD, is read without any check on its index.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="KeyAuditTrailItem"/>
    /// </summary>
    public class KeyAuditTrailFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Positions filled by GenerateFieldIndexes; each starts at -1.
        /// </summary>
        public int ID = -1;
        public int IDCylinder = -1;
        public int IDCKey = -1;
        public int IDElectronicKey = -1;
        /// <summary>
        /// Named DateTime, this field hides the System.DateTime type inside the class.
        /// </summary>
        public int DateTime = -1;
        public int Command = -1;
        public int CommandResult = -1;
        public int IDRemotePD = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDCylinder = rows.GetFieldIndex("IDCylinder");
            IDCKey = rows.GetFieldIndex("IDCKey");
            IDElectronicKey = rows.GetFieldIndex("IDElectronicKey");
            DateTime = rows.GetFieldIndex("DateTime");
            Command = rows.GetFieldIndex("Command");
            CommandResult = rows.GetFieldIndex("CommandResult");
            IDRemotePD = rows.GetFieldIndex("IDRemotePD");
        }


        /// <summary>
        /// IDs come from integer columns, DateTime from a date-time column, and Command and
        /// CommandResult stay raw bytes; IDRemotePD is read unconditionally, so it relies on that
        /// column having an index.
        /// </summary>
        public KeyAuditTrailItem Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // return a new KeyAuditTrailItem
            return new KeyAuditTrailItem
            {
                IDSystem = rows.GetInteger(IDSystem),
                ID = rows.GetInteger(ID),
                IDCylinder = rows.GetInteger(IDCylinder),
                IDCKey = rows.GetInteger(IDCKey),
                IDElectronicKey = rows.GetInteger(IDElectronicKey),
                DateTime = rows.GetDateTime(DateTime),
                Command = rows.GetByte(Command),
                CommandResult = rows.GetByte(CommandResult),
                IDRemotePD = rows.GetInteger(IDRemotePD),
            };
        }
    }
}
