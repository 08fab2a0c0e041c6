/*
 * Maps a database row to a CylinderAuditTrailItem. GenerateFieldIndexes stores the position of
 * each named column, and Read copies the current row's values into a new item through those
 * positions, so the indexes must be generated first. CylinderSide is the one column Read checks
 * for an index before reading; every other column is read unconditionally.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="CylinderAuditTrailItem"/>
    /// </summary>
    public class CylinderAuditTrailFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Column positions filled by GenerateFieldIndexes, each -1 until then.
        /// </summary>
        public int ID = -1;
        public int IDCKey = -1;
        public int IDCylinder = -1;
        public int IDElectronicKey = -1;
        public int IDKeyHolder = -1;
        public int DateTime = -1;
        public int Command = -1;
        public int CommandResult = -1;
        public int CylinderSide = -1;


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
            IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            DateTime = rows.GetFieldIndex("DateTime");
            Command = rows.GetFieldIndex("Command");
            CommandResult = rows.GetFieldIndex("CommandResult");
            CylinderSide = rows.GetFieldIndex("CylinderSide");
        }


        public CylinderAuditTrailItem Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // create a new CylinderAuditTrailItem
            var item = new CylinderAuditTrailItem();

            // set the fields
            item.IDSystem = rows.GetInteger(IDSystem);

            item.ID = rows.GetInteger(ID);

            item.IDCylinder = rows.GetInteger(IDCylinder);

            item.IDCKey = rows.GetInteger(IDCKey);

            item.IDElectronicKey = rows.GetInteger(IDElectronicKey);

            item.IDKeyHolder = rows.GetInteger(IDKeyHolder);

            // Inside this class DateTime names the column-index field, not the System.DateTime
            // type, because the field name hides the type here.
            item.DateTime = rows.GetDateTime(DateTime);

            // Command and CommandResult are kept as raw bytes; no enum cast is applied.
            item.Command = rows.GetByte(Command);

            item.CommandResult = rows.GetByte(CommandResult);

            // CylinderSide is read only when its index is not -1, so if no position was stored for
            // it the item keeps the CylinderSide value it was constructed with.
            if (CylinderSide != -1)
            {
                item.CylinderSide = rows.GetByte(CylinderSide);
            }

            // return the entity
            return item;

        }

    }
}
