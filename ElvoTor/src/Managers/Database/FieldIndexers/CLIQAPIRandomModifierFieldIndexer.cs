/*
 * Reads one row into a CLIQAPIRandomModifierInformation record, using column positions that
 * GenerateFieldIndexes must cache first. IDSystem and IDFile are copied as plain numbers. The two
 * binary columns, KeyModifier and MAC, are each wrapped in a new ProtectedBytes with no null
 * check.
 */
using System.Runtime.CompilerServices;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;


namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class CLIQAPIRandomModifierFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDFile = -1;
        public int KeyModifier = -1;
        public int MAC = -1;

        public CLIQAPIRandomModifierFieldIndexer() {}

        public bool IsInitialized
        {
            // Only IDSystem decides readiness; the three other indexes are not inspected.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDFile = rows.GetFieldIndex("IDFile");
            KeyModifier = rows.GetFieldIndex("KeyModifier");
            MAC = rows.GetFieldIndex("MAC");
        }

        public CLIQAPIRandomModifierInformation Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                CLIQAPIRandomModifierInformation rec = new CLIQAPIRandomModifierInformation();

                rec.IDSystem = rows.GetInteger(IDSystem);
                // IDFile is read with GetByte, so only a single-byte value is expected in that
                // column.
                rec.IDFile = rows.GetByte(IDFile);
                rec.KeyModifier = new ProtectedBytes(rows.GetBytes(KeyModifier));
                rec.MAC = new ProtectedBytes(rows.GetBytes(MAC));

                return rec;
            }
        }

    }
}
