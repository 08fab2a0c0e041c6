namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the backwards storage documents table, one document a system, that updates 540, 555 and
    /// 558 read and write, and the procedures that store, delete and read the document of a system;
    /// update 555 makes its update procedure.
    /// </summary>
    [DBUpdateInformation(391, "Create schema backwardsStorage, the table Documents and its stored procedures")]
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

            const string CREATE_DOCUMENT =
               @"CREATE PROCEDURE [backwardsStorage].[CreateDocument]
	@IDSystem INT,
	@DocumentType TINYINT,
	@DocumentData VARBINARY(MAX),
	@LastDocumentType TINYINT,
	@LastDocumentData VARBINARY(MAX)
AS
	INSERT INTO [backwardsStorage].[Documents]([IDSystem], [DocumentType], [Data], [LastDocumentType], [LastData])
	VALUES(@IDSystem, @DocumentType, @DocumentData, @LastDocumentType, @LastDocumentData);";

            const string DELETE_DOCUMENT =
               @"CREATE PROCEDURE [backwardsStorage].[DeleteDocument]
	@IDSystem INT
AS
	DELETE FROM [backwardsStorage].[Documents] WHERE [IDSystem] = @IDSystem;";

            const string GET_DOCUMENT =
               @"CREATE PROCEDURE [backwardsStorage].[GetDocument]
	@IDSystem INT
AS
	SELECT [IDSystem], [DocumentType], [Data], [LastDocumentType], [LastData] FROM [backwardsStorage].[Documents] WHERE [IDSystem] = @IDSystem;";

            connection.CreateQuery(CREATE_DOCUMENT).Execute();
            connection.CreateQuery(DELETE_DOCUMENT).Execute();
            connection.CreateQuery(GET_DOCUMENT).Execute();
        }
    }
}
