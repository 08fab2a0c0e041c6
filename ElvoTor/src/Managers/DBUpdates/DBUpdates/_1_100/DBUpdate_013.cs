namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the columns schema, the [columns].[Columns] table of the users' list layouts and the
    /// procedures that steps 426-429 change. IDSystem is added in step 423. The context, subcontext and
    /// user name are the fields by which steps 487 and 488 pick layouts.
    /// </summary>
    [DBUpdateInformation(13, "Create schema columns, table [columns].[Columns] and its stored procedures")]
    public class DBUpdate_013 : DBUpdateBase
    {
        public DBUpdate_013()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string TABLE =
@"CREATE TABLE [columns].[Columns](
	[IDUser] INT NOT NULL,
	[Collection] INT NOT NULL,
	[ColumnsData] VARBINARY(MAX) NULL,
	[Context] INT NULL,
	[Subcontext] INT NULL,
	[Username] CHAR(100) NULL
)";

            const string CREATE_USER_COLUMNS =
@"CREATE PROCEDURE [columns].[CreateUserColumns](
	@ID_User		INTEGER,
	@Collection		INTEGER,
	@ColumnsData	VARBINARY(MAX)
) AS
	INSERT INTO [columns].[Columns]([IDUser], [Collection], [ColumnsData])
		VALUES(@ID_User, @Collection, @ColumnsData);";

            const string DELETE_COLUMNS_BY_USER =
@"CREATE PROCEDURE [columns].[DeleteColumnsByUser](
	@ID_User		INTEGER
) AS
	DELETE FROM [columns].[Columns] WHERE [IDUser]=@ID_User;";

            const string GET_COLUMNS_BY_USER =
@"CREATE PROCEDURE [columns].[GetColumnsByUser](
	@ID_User		INTEGER,
	@Collection		INTEGER
) AS
	SELECT [ColumnsData] FROM [columns].[Columns] WHERE [IDUser]=@ID_User AND [Collection]=@Collection;";

            const string UPDATE_USER_COLUMNS =
@"CREATE PROCEDURE [columns].[UpdateUserColumns](
	@ID_User		INTEGER,
	@Collection		INTEGER,
	@ColumnsData	VARBINARY(MAX)
) AS
	UPDATE [columns].[Columns] SET [ColumnsData]=@ColumnsData
	WHERE [IDUser]=@ID_User AND [Collection]=@Collection;";

            this.CreateSchema(connection, "columns");
            connection.CreateQuery(TABLE).Execute();
            connection.CreateQuery(CREATE_USER_COLUMNS).Execute();
            connection.CreateQuery(DELETE_COLUMNS_BY_USER).Execute();
            connection.CreateQuery(GET_COLUMNS_BY_USER).Execute();
            connection.CreateQuery(UPDATE_USER_COLUMNS).Execute();
        }
    }
}
