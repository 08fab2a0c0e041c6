/*
 * Maps one database row to a CLIQAPISystemKeyInformationExtended entity. GenerateFieldIndexes
 * resolves each column name once and stores its position in the public int fields, and Read then
 * uses those positions on the current row, so indexes must be generated against rows with the same
 * columns before any Read. IsInitialized looks only at IDSystem, which stays -1 until indexes are
 * generated. Byte columns become enum values, and the byte-array columns are wrapped in
 * ProtectedBytes when they are not null.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="CLIQAPISystemKeyInformationExtended"/>
    /// </summary>
    public class CLIQAPISystemKeyExtendedFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Each of these holds a column position set by GenerateFieldIndexes; -1 is the starting
        /// value.
        /// </summary>
        public int IDSystemKey = -1;
        public int FCode = -1;
        public int GR = -1;
        public int UID = -1;
        public int Status = -1;
        public int KSWIDPWD = -1;
        public int Kswid = -1;
        public int PIN = -1;
        public int PUK = -1;
        public int KUpdate = -1;
        public int Version = -1;
        public int KV2HmacKey = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDSystemKey = rows.GetFieldIndex("IDSystemKey");
            FCode = rows.GetFieldIndex("FCode");
            GR = rows.GetFieldIndex("GR");
            UID = rows.GetFieldIndex("UID");
            Status = rows.GetFieldIndex("Status");
            KSWIDPWD = rows.GetFieldIndex("KSWIDPWD");
            Kswid = rows.GetFieldIndex("Kswid");
            PIN = rows.GetFieldIndex("PIN");
            PUK = rows.GetFieldIndex("PUK");
            KUpdate = rows.GetFieldIndex("KUpdate");
            Version = rows.GetFieldIndex("Version");
            KV2HmacKey = rows.GetFieldIndex("KV2HmacKey");
        }


        /// <summary>
        /// The ValidationsIgnorer scope spans every property assignment below, because the using
        /// declaration is disposed only when Read returns.
        /// </summary>
        public CLIQAPISystemKeyInformationExtended Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // create a new entity
            var item = new CLIQAPISystemKeyInformationExtended();

            // set the fields
            item.IDSystem = rows.GetInteger(IDSystem);

            item.IDSystemKey = rows.GetInteger(IDSystemKey);

            // The byte is cast straight to CLIQAPIFCode, so a value with no named member still
            // converts without error.
            item.FCode = (CLIQAPIFCode)rows.GetByte(FCode);

            // The GR column fills the Group property.
            item.Group = rows.GetInteger(GR);

            item.UID = rows.GetInteger(UID);

            // Status is cast from a byte the same way as FCode.
            item.Status = (CLIQAPISystemKeyStatus)rows.GetByte(Status);

            item.Version = rows.GetInteger(Version);

            // A null column leaves the matching property unassigned instead of wrapping a null;
            // the same pattern repeats for each byte-array column below.
            var field = rows.GetBytes(KSWIDPWD);
            if (field is not null)
            {
                item.KSWIDPWD = new ProtectedBytes(field);
            }

            field = rows.GetBytes(Kswid);
            if (field is not null)
            {
                item.Kswid = new ProtectedBytes(rows.GetBytes(Kswid));
            }

            field = rows.GetBytes(PIN);
            if (field is not null)
            {
                item.PIN = new ProtectedBytes(rows.GetBytes(PIN));
            }

            field = rows.GetBytes(PUK);
            if (field is not null)
            {
                item.PUK = new ProtectedBytes(rows.GetBytes(PUK));
            }

            field = rows.GetBytes(KUpdate);
            if (field is not null)
            {
                item.KUpdate = new ProtectedBytes(field);
            }

            field = rows.GetBytes(KV2HmacKey);
            if (field is not null)
            {
                // The KV2HmacKey column fills KV2HMacKey, whose name differs only in letter case.
                item.KV2HMacKey = new ProtectedBytes(field);
            }

            // return the entity
            return item;

        }

    }
}
