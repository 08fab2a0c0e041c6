/*
 * Maps database rows of CLIQ API system keys onto CLIQAPISystemKeyInformation objects.
 * GenerateFieldIndexes looks up each column name once and stores its ordinal in the public int
 * fields. Read then uses those ordinals to build one object from the row that rows currently
 * exposes, so the lookup has to run before any Read.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class CLIQAPISystemKeyFieldIndexer: IDatabaseFieldIndexer
    {
        /// <summary>
        /// Every ordinal starts at -1. IsInitialized treats any other value in IDSystem as a sign
        /// that GenerateFieldIndexes has run.
        /// </summary>
        public int IDSystem = -1;

        public int IDSystemKey = -1;
        public int FCode = -1;
        public int GR = -1;
        public int UID = -1;
        public int Status = -1;

        public bool IsInitialized
        {
            get
            {
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex(EConstants.CN_ID_SYSTEM);
            IDSystemKey = rows.GetFieldIndex(EConstants.CNCLIQAPIIDSystemKey);
            FCode = rows.GetFieldIndex(EConstants.CNCLIQAPIFCode);
            GR = rows.GetFieldIndex(EConstants.CNCLIQAPIGroup);
            UID = rows.GetFieldIndex(EConstants.CNCLIQAPIUID);
            Status = rows.GetFieldIndex(EConstants.CN_STATUS);
        }

        public CLIQAPISystemKeyInformation Read(IDatabaseRows rows)
        {
            // Disposed when Read returns, so every property setter in the initializer below runs
            // inside its scope.
            using var ignorer = new ValidationsIgnorer();
            return new CLIQAPISystemKeyInformation()
            {
                IDSystem = rows.GetInteger(IDSystem),
                IDSystemKey = rows.GetInteger(IDSystemKey),
                FCode = (CLIQApi.Types.CLIQAPIFCode)rows.GetByte(FCode),
                Group = rows.GetInteger(GR),
                UID = rows.GetInteger(UID),
                Status = (CLIQApi.Types.CLIQAPISystemKeyStatus)rows.GetByte(Status)
            };
        }
    }
}
