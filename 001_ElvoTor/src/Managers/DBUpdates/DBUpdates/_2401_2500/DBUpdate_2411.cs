namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that store, delete and read the backwards storage document of a system;
    /// update 555 makes its update procedure.
    /// </summary>
    [DBUpdateInformation(2411, "Create the stored procedures [backwardsStorage].[CreateDocument], [DeleteDocument] and [GetDocument]")]
    public class DBUpdate_2411 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2411()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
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
