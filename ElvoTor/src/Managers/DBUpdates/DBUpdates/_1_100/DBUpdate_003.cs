namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES software table, one row a system (Idk), that update 134 deletes from.
    /// </summary>
    [DBUpdateInformation(3, "Create schema aesSoftware and the table AES_System_Software")]
    public class DBUpdate_003 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_003()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "aesSoftware");
            this.CreateTable(connection, "aesSoftware", "AES_System_Software", "[Idk] INT NOT NULL, [AACompany] TINYINT NOT NULL, [SwFCode] TINYINT NOT NULL, [KPWD] VARBINARY(120) NULL");
            this.CreatePrimaryKeyForTable(connection, "aesSoftware", "AES_System_Software", "Idk");
        }
    }
}
