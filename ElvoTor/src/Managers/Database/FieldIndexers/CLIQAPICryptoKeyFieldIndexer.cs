/*
 * Reads one row into a CLIQAPICryptoKeyInformation record, using column positions that
 * GenerateFieldIndexes must look up by name first. Read copies the integer and byte identifiers
 * directly. It wraps the key bytes in ProtectedBytes only when the column returns a non-null
 * array.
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
    public class CLIQAPICryptoKeyFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDSystemKey = -1;
        public int IDFile = -1;
        public int CryptoKey = -1;

        public CLIQAPICryptoKeyFieldIndexer() {}

        public bool IsInitialized
        {
            // Only IDSystem is checked, so the other three indexes are assumed to have been
            // resolved in the same GenerateFieldIndexes call.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDSystemKey = rows.GetFieldIndex("IDSystemKey");
            IDFile = rows.GetFieldIndex("IDFile");
            CryptoKey = rows.GetFieldIndex("CryptoKey");
        }

        public CLIQAPICryptoKeyInformation Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                CLIQAPICryptoKeyInformation rec = new CLIQAPICryptoKeyInformation();

                rec.IDSystem = rows.GetInteger(IDSystem);
                rec.IDSystemKey = rows.GetInteger(IDSystemKey);
                rec.IDFile = rows.GetByte(IDFile);

                byte[] cryptoKey = rows.GetBytes(CryptoKey);
               
                // A null key leaves rec.CryptoKey at whatever value the new record already held,
                // instead of wrapping null.
                if (cryptoKey != null)
                {
                    rec.CryptoKey = new ProtectedBytes(cryptoKey);
                }
                
                return rec;
            }
        }

    }
}
