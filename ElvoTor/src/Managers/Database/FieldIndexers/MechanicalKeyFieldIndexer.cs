using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Column positions of mechanical key rows, and the MechanicalKey read from the current row. Every index starts at -1, meaning not yet located.
    /// </summary>
    public class MechanicalKeyFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int IDKeyLine = -1;
        public int Name = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int IDKeyHolder = -1;
        public int Notes = -1;
        public int CreationMode = -1;
        public int Status = -1;
        public int IDHandOut = -1;
        public int IDHandIn = -1;
        public int StatusChangedNotes = -1;

        public MechanicalKeyFieldIndexer()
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
            IDKeyLine = rows.GetFieldIndex("IDKeyLine");
            Name = rows.GetFieldIndex("Name");
            Marking = rows.GetFieldIndex("Marking");
            AltMarking = rows.GetFieldIndex("AltMarking");
            IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            Notes = rows.GetFieldIndex("Notes");
            CreationMode = rows.GetFieldIndex("CreationMode");
            Status = rows.GetFieldIndex("Status");
            IDHandOut = rows.GetFieldIndex("IDHandOut");
            IDHandIn = rows.GetFieldIndex("IDHandIn");
            StatusChangedNotes = rows.GetFieldIndex("StatusChangedNotes");
        }

        /// <summary>
        /// Validation is suspended so stored values are loaded as they are.
        /// </summary>
        public MechanicalKey Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                MechanicalKey rec = new MechanicalKey();


                rec.IDSystem = rows.GetInteger(IDSystem);
                rec.ID = rows.GetInteger(ID);
                rec.IDExternal = rows.GetString(IDExternal);
                rec.IDKeyLine = rows.GetInteger(IDKeyLine);
                rec.Name = rows.GetString(Name);
                rec.Marking = rows.GetString(Marking);
                rec.AltMarking = rows.GetString(AltMarking);
                rec.IDKeyHolder = rows.GetInteger(IDKeyHolder);
                rec.Notes = rows.GetString(Notes);
                rec.CreationMode = (KeyCreationMode)rows.GetByte(CreationMode);
                rec.Status = (KeyStatus)rows.GetByte(Status);
                rec.IDHandOut = rows.GetInteger(IDHandOut);
                rec.IDHandIn = rows.GetInteger(IDHandIn);
                rec.StatusChangedNotes = rows.GetString(StatusChangedNotes);

                return rec;
            }
        }
    }
}
