/*
 * Reads one row into a CLIQAPIGroupInformation record after GenerateFieldIndexes has resolved the
 * five column positions. The FCode byte is cast to CLIQAPIFCode, and the GR column lands in the
 * Group property. Both binary columns are wrapped in ProtectedBytes, but KGR is wrapped only when
 * present.
 */
using System.Runtime.CompilerServices;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;


namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class CLIQAPIGroupFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int FCode = -1;
        public int GR = -1;
        public int SID = -1;
        public int KGR = -1;

        public CLIQAPIGroupFieldIndexer() {}

        public bool IsInitialized
        {
            // Readiness depends on IDSystem alone; the other four indexes are not inspected.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            FCode = rows.GetFieldIndex("FCode");
            GR = rows.GetFieldIndex("GR");
            SID = rows.GetFieldIndex("SID");
            KGR = rows.GetFieldIndex("KGR");
        }

        public CLIQAPIGroupInformation Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                CLIQAPIGroupInformation rec = new CLIQAPIGroupInformation();

                rec.IDSystem = rows.GetInteger(IDSystem);
                // The enum cast accepts any byte, including values CLIQAPIFCode does not define.
                rec.FCode = (CLIQAPIFCode)rows.GetByte(FCode);
                rec.Group = rows.GetInteger(GR);
                // SID is wrapped unconditionally, unlike KGR below, so whatever GetBytes returns
                // here is passed straight to ProtectedBytes.
                rec.SID = new ProtectedBytes(rows.GetBytes(SID));

                byte[] kgr = rows.GetBytes(KGR);

                // When KGR is null, the record keeps its initial KGR value.
                if (kgr != null)
                {                    
                    rec.KGR = new ProtectedBytes(kgr);
                }

                return rec;
            }
        }

    }
}
