namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that the CLIQ cylinder group transceiver calls, over the table of step 2410.
    /// </summary>
    [DBUpdateInformation(2422, "Create the CLIQ cylinder group stored procedures of the program")]
    public class DBUpdate_2422 : DBUpdateBase
    {
        private const string SP_GET_CLIQ_CYLINDER_GROUPS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_CLIQ_CylinderGroups_BySystem]
    @id_system INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [DeviceType], [FuturePlanned], [GR], [AccessesIndex]
    FROM [cliqCylinderGroups].[CLIQCylinderGroups] WHERE [IDSystem] = @id_system ORDER BY [ID];";

        private const string SP_CREATE_CLIQ_CYLINDER_GROUP = @"CREATE PROCEDURE [dbo].[Create_CLIQ_CylinderGroup]
    @id_system INT, @id INT, @id_external VARCHAR(36), @name NVARCHAR(50), @device_type TINYINT, @future_planned BIT, @gr INT, @accesses_index INT
AS
    INSERT INTO [cliqCylinderGroups].[CLIQCylinderGroups] ([IDSystem], [ID], [IDExternal], [Name], [DeviceType], [FuturePlanned], [GR], [AccessesIndex])
    VALUES (@id_system, @id, @id_external, @name, @device_type, @future_planned, @gr, @accesses_index);";

        private const string SP_UPDATE_CLIQ_CYLINDER_GROUP = @"CREATE PROCEDURE [dbo].[Update_CLIQ_CylinderGroup]
    @id_system INT, @id INT, @id_external VARCHAR(36), @name NVARCHAR(50), @device_type TINYINT, @future_planned BIT, @gr INT, @accesses_index INT
AS
    UPDATE [cliqCylinderGroups].[CLIQCylinderGroups] SET [IDExternal] = @id_external, [Name] = @name, [DeviceType] = @device_type, [FuturePlanned] = @future_planned, [GR] = @gr, [AccessesIndex] = @accesses_index
    WHERE [IDSystem] = @id_system AND [ID] = @id;";

        private const string SP_DELETE_CLIQ_CYLINDER_GROUPS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_CLIQ_CylinderGroups_BySystem]
    @id_system INT
AS
    DELETE FROM [cliqCylinderGroups].[CLIQCylinderGroups] WHERE [IDSystem] = @id_system;";

        private const string SP_DELETE_CLIQ_CYLINDER_GROUP = @"CREATE PROCEDURE [dbo].[Delete_CLIQ_CylinderGroup]
    @id_system INT, @id INT
AS
    DELETE FROM [cliqCylinderGroups].[CLIQCylinderGroups] WHERE [IDSystem] = @id_system AND [ID] = @id;";

        public DBUpdate_2422()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_CLIQ_CYLINDER_GROUPS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_CLIQ_CYLINDER_GROUP).Execute();
            connection.CreateQuery(SP_UPDATE_CLIQ_CYLINDER_GROUP).Execute();
            connection.CreateQuery(SP_DELETE_CLIQ_CYLINDER_GROUPS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_CLIQ_CYLINDER_GROUP).Execute();
        }
    }
}
