namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES crypto keys table, one row a system, system key and file.
    /// </summary>
    [DBUpdateInformation(19, "Create schema aesCryptoKeys and the table AESCryptoKeys")]
    public class DBUpdate_019 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_019()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "aesCryptoKeys");
            this.CreateTable(connection, "aesCryptoKeys", "AESCryptoKeys", "[IDSystem] INT NOT NULL, [IDSystemKey] INT NOT NULL, [IDFile] TINYINT NOT NULL, [CryptoKey] VARBINARY(MAX) NULL");
        }
    }
}
