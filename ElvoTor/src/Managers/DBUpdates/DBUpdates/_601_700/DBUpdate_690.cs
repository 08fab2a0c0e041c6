namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that the cylinder groups transceiver, the backup sections and step 1136
    /// call; step 731 changes CreateCylinderGroup for the text external ID.
    /// </summary>
    [DBUpdateInformation(690, "Create the cylinder group stored procedures")]
    public class DBUpdate_690 : DBUpdateBase
    {
        private const string SP_CREATE_CYLINDER_GROUP = @"CREATE PROCEDURE [cylinderGroups].[CreateCylinderGroup]
    @IDSystem INT, @ID INT, @IDExternal INT, @Name NVARCHAR(50), @CylinderQty INT, @Position INT, @Notes NVARCHAR(MAX), @AccessesIndex INT
AS
    INSERT INTO [cylinderGroups].[CylinderGroups] ([IDSystem], [ID], [IDExternal], [Name], [CylinderQty], [Position], [Notes], [AccessesIndex])
    VALUES (@IDSystem, @ID, @IDExternal, @Name, @CylinderQty, @Position, @Notes, @AccessesIndex);";

        private const string SP_GET_CYLINDER_GROUPS_BY_SYSTEM = @"CREATE PROCEDURE [cylinderGroups].[GetCylinderGroupsBySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [Position], [Notes], [CylinderQty], [AccessesIndex]
    FROM [cylinderGroups].[CylinderGroups] WHERE [IDSystem] = @IDSystem ORDER BY [Position];";

        private const string SP_UPDATE_CYLINDER_GROUP = @"CREATE PROCEDURE [cylinderGroups].[UpdateCylinderGroup]
    @IDSystem INT, @ID INT, @Name NVARCHAR(50), @Notes NVARCHAR(MAX), @CylinderQty INT, @Position INT
AS
    UPDATE [cylinderGroups].[CylinderGroups] SET [Name] = @Name, [Notes] = @Notes, [CylinderQty] = @CylinderQty, [Position] = @Position
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        private const string SP_DELETE_CYLINDER_GROUPS_BY_SYSTEM = @"CREATE PROCEDURE [cylinderGroups].[DeleteCylinderGroupsBySystem]
    @IDSystem INT
AS
    DELETE FROM [cylinderGroups].[CylinderGroups] WHERE [IDSystem] = @IDSystem;";

        private const string SP_DELETE_CYLINDER_GROUP = @"CREATE PROCEDURE [cylinderGroups].[DeleteCylinderGroup]
    @IDSystem INT, @ID INT
AS
    DELETE FROM [cylinderGroups].[CylinderGroups] WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        private const string SP_MOVE_CYLINDER_GROUPS = @"CREATE PROCEDURE [cylinderGroups].[MoveCylinderGroups]
    @IDSystem INT, @FromPosition INT, @Offset INT
AS
    UPDATE [cylinderGroups].[CylinderGroups] SET [Position] = [Position] + @Offset WHERE [IDSystem] = @IDSystem AND [Position] >= @FromPosition;";

        public DBUpdate_690()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_CREATE_CYLINDER_GROUP).Execute();
            connection.CreateQuery(SP_GET_CYLINDER_GROUPS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_UPDATE_CYLINDER_GROUP).Execute();
            connection.CreateQuery(SP_DELETE_CYLINDER_GROUPS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_CYLINDER_GROUP).Execute();
            connection.CreateQuery(SP_MOVE_CYLINDER_GROUPS).Execute();
        }
    }
}
