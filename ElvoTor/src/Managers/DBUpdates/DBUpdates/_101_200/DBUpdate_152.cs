namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the C-Key to user links that updates 186 and 227 to 229 read and updates 230 to
    /// 236 drop again, when the user is kept on the C-Key itself.
    /// </summary>
    [DBUpdateInformation(152, "Create the schema cKeys_X_User with the table CKeys_X_User and its stored procedures")]
    public class DBUpdate_152 : DBUpdateBase
    {
        public DBUpdate_152()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "cKeys_X_User");

            this.CreateTable(connection, "cKeys_X_User", "CKeys_X_User",
                " CKeyID INT not null" +
                ",IDUser INT not null");

            const string CREATE_CKEY_X_USER =
                @"CREATE PROCEDURE [cKeys_X_User].[CreateCKeyXUser]
    @CKeyID INT,
    @IDUser INT
AS
    INSERT INTO [cKeys_X_User].[CKeys_X_User] ([CKeyID], [IDUser]) VALUES (@CKeyID, @IDUser);";

            const string DELETE_CKEYS_X_USER_BY_SYSTEM =
                @"CREATE PROCEDURE [cKeys_X_User].[DeleteCKeysXUserBySystem]
    @IDSystem INT
AS
    DELETE X FROM [cKeys_X_User].[CKeys_X_User] X
    INNER JOIN [cKeys].[CKeys] K ON K.[ID] = X.[CKeyID]
    WHERE K.[IDSystem] = @IDSystem;";

            const string GET_CKEYS_BY_USER =
                @"CREATE PROCEDURE [cKeys_X_User].[GetCKeysByUser]
    @IDUser INT
AS
    SELECT [CKeyID], [IDUser] FROM [cKeys_X_User].[CKeys_X_User] WHERE [IDUser] = @IDUser;";

            const string GET_CKEY_USERS_BY_SYSTEM =
                @"CREATE PROCEDURE [cKeys_X_User].[GetCKeyUsersBySystem]
    @IDSystem INT
AS
    SELECT X.[CKeyID], X.[IDUser]
    FROM [cKeys_X_User].[CKeys_X_User] X
    INNER JOIN [cKeys].[CKeys] K ON K.[ID] = X.[CKeyID]
    WHERE K.[IDSystem] = @IDSystem;";

            const string GET_SYSTEM_CKEY_BY_USER =
                @"CREATE PROCEDURE [cKeys_X_User].[GetSystemCKeyByUser]
    @IDSystem INT,
    @IDUser INT
AS
    SELECT X.[CKeyID]
    FROM [cKeys_X_User].[CKeys_X_User] X
    INNER JOIN [cKeys].[CKeys] K ON K.[ID] = X.[CKeyID]
    WHERE K.[IDSystem] = @IDSystem AND X.[IDUser] = @IDUser;";

            connection.CreateQuery(CREATE_CKEY_X_USER).Execute();
            connection.CreateQuery(DELETE_CKEYS_X_USER_BY_SYSTEM).Execute();
            connection.CreateQuery(GET_CKEYS_BY_USER).Execute();
            connection.CreateQuery(GET_CKEY_USERS_BY_SYSTEM).Execute();
            connection.CreateQuery(GET_SYSTEM_CKEY_BY_USER).Execute();
        }
    }
}
