namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the C-Key procedures that updates 208 and 209 change.
    /// </summary>
    [DBUpdateInformation(148, "Create the stored procedures [cKeys].[CreateCKey] and [cKeys].[UpdateCKey]")]
    public class DBUpdate_148 : DBUpdateBase
    {
        public DBUpdate_148()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string CREATE_CKEY =
                @"CREATE PROCEDURE [cKeys].[CreateCKey]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50)
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO [cKeys].[CKeys] ([IDSystem], [ID], [Name]) VALUES (@IDSystem, @ID, @Name);
END";

            const string UPDATE_CKEY =
                @"CREATE PROCEDURE [cKeys].[UpdateCKey]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE [cKeys].[CKeys] SET [Name] = @Name WHERE [IDSystem] = @IDSystem AND [ID] = @ID;
END";

            connection.CreateQuery(CREATE_CKEY).Execute();
            connection.CreateQuery(UPDATE_CKEY).Execute();
        }
    }
}
