namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the cliqSecInfo schema, in which update 538 makes its table, and the CLIQ secure
    /// information table, one row a system, for the procedures of updates 539-543; update 537 of
    /// another version makes the schema in PostgreSQL.
    /// </summary>
    [DBUpdateInformation(17, "Create schema cliqSecInfo and the table CLIQSecInfo")]
    public class DBUpdate_017 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_017()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "cliqSecInfo");
            this.CreateTable(connection, "cliqSecInfo", "CLIQSecInfo", "[IDSystem] INT NOT NULL, [CLIQSecInfo] VARBINARY(MAX) NULL");
        }
    }
}
