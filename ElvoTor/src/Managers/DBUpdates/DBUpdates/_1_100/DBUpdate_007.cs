namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES groups table with its group key KGR as bytes. Update 139 of another version,
    /// which adds KGR as a number to an [aesSystems].[AES_SystemGroup] table, stays out.
    /// </summary>
    [DBUpdateInformation(7, "Create schema aesGroups and the table AESGroups")]
    public class DBUpdate_007 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_007()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "aesGroups");
            this.CreateTable(connection, "aesGroups", "AESGroups", "[IDSystem] INT NOT NULL, [FCode] TINYINT NOT NULL, [GR] INT NOT NULL, [SID] VARBINARY(MAX) NULL, [KGR] VARBINARY(MAX) NULL");
        }
    }
}
