namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES random modifiers table, one row a system and file.
    /// </summary>
    [DBUpdateInformation(15, "Create schema aesRandomModifiers and the table AESRandomModifiers")]
    public class DBUpdate_015 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_015()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "aesRandomModifiers");
            this.CreateTable(connection, "aesRandomModifiers", "AESRandomModifiers", "[IDSystem] INT NOT NULL, [IDFile] TINYINT NOT NULL, [KeyModifier] VARBINARY(MAX) NULL, [MAC] VARBINARY(MAX) NULL");
        }
    }
}
