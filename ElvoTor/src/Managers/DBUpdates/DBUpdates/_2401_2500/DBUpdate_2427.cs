namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the revalidated keys notifications table and the procedures the revalidated keys
    /// notifications transceiver calls.
    /// </summary>
    [DBUpdateInformation(2427, "Create schema revalidatedKeysNotifications, the table RevalidatedKeysNotifications and its stored procedures")]
    public class DBUpdate_2427 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2427()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "revalidatedKeysNotifications");
            this.CreateTable(connection, "revalidatedKeysNotifications", "RevalidatedKeysNotifications", "[ID] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [IDKey] INT NOT NULL, [Status] TINYINT NOT NULL, [DateOfRevalidation] DATETIME NOT NULL");
            this.CreatePrimaryKeyForTable(connection, "revalidatedKeysNotifications", "RevalidatedKeysNotifications", "ID");

            const string GET_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[Get_RevalidatedKeysNotifications_BySystem]
	@id_system INT
AS
	SELECT [ID], [IDSystem], [IDKey], [Status], [DateOfRevalidation] FROM [revalidatedKeysNotifications].[RevalidatedKeysNotifications] WHERE [IDSystem] = @id_system;";

            const string CREATE_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[Create_RevalidatedKeyNotification]
	@id_system INT,
	@id_key INT,
	@status TINYINT,
	@date_of_revalidation DATETIME
AS
	INSERT INTO [revalidatedKeysNotifications].[RevalidatedKeysNotifications]([IDSystem], [IDKey], [Status], [DateOfRevalidation])
	VALUES(@id_system, @id_key, @status, @date_of_revalidation);";

            const string DELETE_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[Delete_RevalidatedKeysNotifications_BySystem]
	@id_system INT
AS
	DELETE FROM [revalidatedKeysNotifications].[RevalidatedKeysNotifications] WHERE [IDSystem] = @id_system;";


            connection.CreateQuery(GET_NOTIFICATIONS).Execute();
            connection.CreateQuery(CREATE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS).Execute();
        }
    }
}
