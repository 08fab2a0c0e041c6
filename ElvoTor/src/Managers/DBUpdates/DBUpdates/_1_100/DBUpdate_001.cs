namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the users schema, the [dbo].[Users] table and the user procedures that steps 401-420
    /// change. IDCKey (418), Password (451) and UserRights (588) are added later.
    /// </summary>
    [DBUpdateInformation(1, "Create schema users, table [dbo].[Users] and its stored procedures")]
    public class DBUpdate_001 : DBUpdateBase
    {
        public DBUpdate_001()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string TABLE =
@"CREATE TABLE [dbo].[Users](
	[IDSystem] INT NOT NULL,
	[ID] INT NOT NULL,
	[Name] NVARCHAR(50) NOT NULL,
	[Role] TINYINT NOT NULL,
	[Status] TINYINT NOT NULL,
	[IDEmployee] INT NOT NULL DEFAULT(0),
	[Notes] NVARCHAR(MAX) NULL,
	[Language] NVARCHAR(MAX) NULL,
	CONSTRAINT [PK_Users] PRIMARY KEY ([IDSystem], [ID])
)";

            const string CREATE_USER =
@"CREATE PROCEDURE [users].[CreateUser]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50),
    @Status TINYINT,
    @Role TINYINT,
    @IDEmployee INT,
    @Notes NVARCHAR(MAX),
    @Language NVARCHAR(MAX)
AS
    INSERT INTO [dbo].[Users] ([IDSystem], [ID], [Name], [Status], [Role], [IDEmployee], [Notes], [Language])
    VALUES (@IDSystem, @ID, @Name, @Status, @Role, @IDEmployee, @Notes, @Language)";

            const string UPDATE_USER =
@"CREATE PROCEDURE [users].[UpdateUser]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50),
    @Status TINYINT,
    @Role TINYINT,
    @Notes NVARCHAR(MAX),
    @Language NVARCHAR(MAX)
AS
    UPDATE [dbo].[Users] SET [Name] = @Name, [Status] = @Status, [Role] = @Role, [Notes] = @Notes, [Language] = @Language
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID";

            const string GET_USER_BY_ID =
@"CREATE PROCEDURE [users].[GetUserByID]
    @IDSystem INT,
    @ID INT
AS
    SELECT * FROM [dbo].[Users] WHERE [IDSystem] = @IDSystem AND [ID] = @ID";

            const string GET_USERS =
@"CREATE PROCEDURE [users].[GetUsers]
AS
    SELECT * FROM [dbo].[Users]";

            this.CreateSchema(connection, "users");
            connection.CreateQuery(TABLE).Execute();
            connection.CreateQuery(CREATE_USER).Execute();
            connection.CreateQuery(UPDATE_USER).Execute();
            connection.CreateQuery(GET_USER_BY_ID).Execute();
            connection.CreateQuery(GET_USERS).Execute();
        }
    }
}
