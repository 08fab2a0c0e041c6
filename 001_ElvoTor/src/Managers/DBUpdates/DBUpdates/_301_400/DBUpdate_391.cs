namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the backwards storage documents table, one document a system, that updates 540, 555 and
    /// 558 read and write.
    /// </summary>
    [DBUpdateInformation(391, "Create schema backwardsStorage and the table Documents")]
    public class DBUpdate_391 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_391()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "backwardsStorage");
            this.CreateTable(connection, "backwardsStorage", "Documents", "[IDSystem] INT NOT NULL, [DocumentType] TINYINT NOT NULL, [Data] VARBINARY(MAX) NULL, " +
                "[LastDocumentType] TINYINT NOT NULL, [LastData] VARBINARY(MAX) NULL");
            this.CreatePrimaryKeyForTable(connection, "backwardsStorage", "Documents", "IDSystem");
        }
    }
}
