/*
 * Maps a database row to a CylinderGroup. GenerateFieldIndexes records the position of each column
 * by name, and Read uses those positions to fill a new CylinderGroup through an object
 * initializer, so indexes must be generated before Read is called. IsInitialized reports only
 * whether IDSystem has been given a position.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="CylinderGroup"/>
    /// </summary>
    public class CylinderGroupFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Column positions set by GenerateFieldIndexes; -1 means not yet generated.
        /// </summary>
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int Position = -1;
        public int Notes = -1;
        public int CylinderQty = -1;
        public int AccessesIndex = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDExternal = rows.GetFieldIndex("IDExternal");
            Name = rows.GetFieldIndex("Name");
            Position = rows.GetFieldIndex("Position");
            Notes = rows.GetFieldIndex("Notes");
            CylinderQty = rows.GetFieldIndex("CylinderQty");
            AccessesIndex = rows.GetFieldIndex("AccessesIndex");
        }


        /// <summary>
        /// All properties are assigned in one initializer while the ValidationsIgnorer is still in
        /// scope; IDExternal, Name and Notes come from string columns, the rest from integer
        /// columns.
        /// </summary>
        public CylinderGroup Read(IDatabaseRows rows)
        {
            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // return a new CylinderGroup.
            return new CylinderGroup
            {
                IDSystem = rows.GetInteger(IDSystem),

                ID = rows.GetInteger(ID),

                IDExternal = rows.GetString(IDExternal),

                Name = rows.GetString(Name),

                Position = rows.GetInteger(Position),

                Notes = rows.GetString(Notes),

                CylinderQty = rows.GetInteger(CylinderQty),

                AccessesIndex = rows.GetInteger(AccessesIndex),
            };
        }
    }
}
