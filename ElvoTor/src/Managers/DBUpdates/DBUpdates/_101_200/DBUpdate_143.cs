namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES systems table in the aesSystems schema of update 136, one row a system (Idk)
    /// with a unique MKS, for the procedures of updates 137, 138 and 569.
    /// </summary>
    [DBUpdateInformation(143, "Create the table AES_Systems")]
    public class DBUpdate_143 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_143()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateTable(connection, "aesSystems", "AES_Systems", "[Idk] INT NOT NULL, [AACompany] TINYINT NOT NULL, [MKS] VARCHAR(15) NOT NULL, [SystemType] INT NOT NULL, " +
                "[Kdm] VARBINARY(MAX) NULL, [Kdes] VARBINARY(MAX) NULL, [KCommonUpdateKey] VARBINARY(MAX) NULL");
            this.CreatePrimaryKeyForTable(connection, "aesSystems", "AES_Systems", "Idk");
            connection.CreateQuery("CREATE UNIQUE NONCLUSTERED INDEX [IX_AESSystems_MKS] ON [aesSystems].[AES_Systems]([MKS] ASC)").Execute();
        }
    }
}
