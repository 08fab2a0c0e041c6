/*
 * Maps a database row to an EncryptedFirmware. Column positions are stored once by
 * GenerateFieldIndexes and reused by Read on the current row, so Read depends on indexes having
 * been generated from rows with the same columns.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="EncryptedFirmware"/>
    /// </summary>
    public class EncryptedFirmwareFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Three separate columns, VersionMajor, VersionMinor and VersionStamp, together fill one
        /// Version value.
        /// </summary>
        public int Type = -1;
        public int VersionMajor = -1;
        public int VersionMinor = -1;
        public int VersionStamp = -1;
        public int Firmware = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            Type = rows.GetFieldIndex("Type");
            VersionMajor = rows.GetFieldIndex("VersionMajor");
            VersionMinor = rows.GetFieldIndex("VersionMinor");
            VersionStamp = rows.GetFieldIndex("VersionStamp");
            Firmware = rows.GetFieldIndex("Firmware");
        }


        /// <summary>
        /// The Version part is a nested object initializer, which sets Major, Minor and Stamp on
        /// the Version object the new EncryptedFirmware already holds instead of assigning a new
        /// one; Type is a plain byte cast to EncryptedFirmwareType.
        /// </summary>
        public EncryptedFirmware Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // return a new EncryptedFirmware.
            return new EncryptedFirmware
            {

                IDSystem = rows.GetInteger(IDSystem),

                Type = (EncryptedFirmwareType)rows.GetByte(Type),

                Version =
                {
                    Major = rows.GetInteger(VersionMajor),
                    Minor = rows.GetInteger(VersionMinor),
                    Stamp = rows.GetInteger(VersionStamp)
                },

                Firmware = rows.GetBytes(Firmware),

            };
        }
    }
}
