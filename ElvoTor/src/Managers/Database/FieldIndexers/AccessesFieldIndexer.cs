/*
 * Maps one database row to an Accesses record. GenerateFieldIndexes looks up each column position
 * by name once and keeps it in the public index fields. Read then uses those positions to read
 * typed values from the current row, so GenerateFieldIndexes must run before any Read. The access
 * column comes back as bytes, and Read expands it into an AccessType array with one element per
 * byte.
 */
using ElvoTor.Types.Accesses;
using System.Text;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Lockchart;
using System.Runtime.CompilerServices;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Utils;
using ElvoTor.DataModel.Validators;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class AccessesFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each index stays -1 until GenerateFieldIndexes replaces it. IsInitialized tests only
        /// IDSystem, not the other four.
        /// </summary>
        public int IDSystem = -1;
        public int IDKey = -1;
        public int KeyType = -1;
        public int FirstIndex = -1;
        public int AccessesData = -1;

        public AccessesFieldIndexer() { }

        public bool IsInitialized
        {
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDKey = rows.GetFieldIndex("IDKey");
            KeyType = rows.GetFieldIndex("KeyType");
            FirstIndex = rows.GetFieldIndex("FirstIndex");
            AccessesData = rows.GetFieldIndex("AccessesData");
        }

        public Accesses Read(IDatabaseRows rows)
        {
            // The record is built while the ValidationsIgnorer is alive, and the using block
            // disposes it on every exit, including the return and exceptions.
            using (var vignorer = new ValidationsIgnorer())
            {
                Accesses rec = new Accesses();

                rec.IDSystem = rows.GetInteger(IDSystem);
                rec.ID.IDKey = rows.GetInteger(IDKey);
                rec.ID.KeyType = (AccessesKeyType)rows.GetByte(KeyType);

                rec.FirstIndex = rows.GetInteger(FirstIndex);

                byte[] data = rows.GetBytes(AccessesData);

                int len = data.Length;

                rec.AccessesData = new AccessType[len];
            
                // Each byte becomes one element, so bytes {0, 2, 1} give a three-element array
                // holding AccessType values 0, 2 and 1. The cast does not check that a value is
                // defined.
                for (int i=0;i<len;i++)
                {
                    rec.AccessesData[i] = (AccessType)data[i];
                }

                return rec;
            }            
        }
    }
}
