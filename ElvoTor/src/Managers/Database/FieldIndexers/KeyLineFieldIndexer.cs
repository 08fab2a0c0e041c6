using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Column positions of key line rows, and the KeyLine read from the current row. Every index starts at -1, meaning not yet located.
    /// </summary>
    public class KeyLineFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int Notes = -1;
        public int CreationMode = -1;
        public int MechanicalKeyQty = -1;
        public int KeyGroupQty = -1;
        public int Status = -1;
        public int LinePosition = -1;

        public KeyLineFieldIndexer()
        {
        }

        public bool IsInitialized
        {
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDExternal = rows.GetFieldIndex("IDExternal");
            Name = rows.GetFieldIndex("Name");
            Marking = rows.GetFieldIndex("Marking");
            AltMarking = rows.GetFieldIndex("AltMarking");
            Notes = rows.GetFieldIndex("Notes");
            CreationMode = rows.GetFieldIndex("CreationMode");
            MechanicalKeyQty = rows.GetFieldIndex("MechanicalKeyQty");
            KeyGroupQty = rows.GetFieldIndex("KeyGroupQty");
            Status = rows.GetFieldIndex("Status");
            LinePosition = rows.GetFieldIndex("LinePosition");
        }

        /// <summary>
        /// Validation is suspended so stored values are loaded as they are.
        /// </summary>
        public KeyLine Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                KeyLine rec = new KeyLine();


                rec.IDSystem = rows.GetInteger(IDSystem);
                rec.ID = rows.GetInteger(ID);
                rec.IDExternal = rows.GetString(IDExternal);
                rec.Name = rows.GetString(Name);
                rec.Marking = rows.GetString(Marking);
                rec.AltMarking = rows.GetString(AltMarking);
                rec.Notes = rows.GetString(Notes);
                rec.CreationMode = (KeyCreationMode)rows.GetByte(CreationMode);
                rec.MechanicalKeyQty = rows.GetInteger(MechanicalKeyQty);
                rec.KeyGroupQty = rows.GetInteger(KeyGroupQty);
                rec.Status = (KeyStatus)rows.GetByte(Status);
                rec.LinePosition = rows.GetInteger(LinePosition);

                return rec;
            }
        }
    }
}
