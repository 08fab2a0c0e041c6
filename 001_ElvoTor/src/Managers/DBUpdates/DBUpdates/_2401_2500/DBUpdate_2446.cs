namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that the schedule templates transceiver calls, over the table of step 2410.
    /// </summary>
    [DBUpdateInformation(2446, "Create the schedule template stored procedures of the program")]
    public class DBUpdate_2446 : DBUpdateBase
    {
        private const string SP_GET_SCHEDULE_TEMPLATES_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_ScheduleTemplates_BySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [Name], [Notes], [ScheduleMode], [ScheduleData] FROM [scheduleTemplates].[ScheduleTemplates] WHERE [IDSystem] = @IDSystem ORDER BY [ID];";

        private const string SP_CREATE_SCHEDULE_TEMPLATE = @"CREATE PROCEDURE [dbo].[Create_ScheduleTemplate]
    @IDSystem INT, @ID INT, @ScheduleName NVARCHAR(50), @ScheduleNotes NVARCHAR(MAX), @ScheduleMode TINYINT, @ScheduleData VARBINARY(MAX)
AS
    INSERT INTO [scheduleTemplates].[ScheduleTemplates] ([IDSystem], [ID], [Name], [Notes], [ScheduleMode], [ScheduleData]) VALUES (@IDSystem, @ID, @ScheduleName, @ScheduleNotes, @ScheduleMode, @ScheduleData);";

        private const string SP_UPDATE_SCHEDULE_TEMPLATE = @"CREATE PROCEDURE [dbo].[Update_ScheduleTemplate]
    @IDSystem INT, @ID INT, @ScheduleName NVARCHAR(50), @ScheduleNotes NVARCHAR(MAX), @ScheduleMode TINYINT, @ScheduleData VARBINARY(MAX)
AS
    UPDATE [scheduleTemplates].[ScheduleTemplates] SET [Name] = @ScheduleName, [Notes] = @ScheduleNotes, [ScheduleMode] = @ScheduleMode, [ScheduleData] = @ScheduleData WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        private const string SP_DELETE_SCHEDULE_TEMPLATES_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_ScheduleTemplates_BySystem]
    @IDSystem INT
AS
    DELETE FROM [scheduleTemplates].[ScheduleTemplates] WHERE [IDSystem] = @IDSystem;";

        private const string SP_DELETE_SCHEDULE_TEMPLATE = @"CREATE PROCEDURE [dbo].[Delete_ScheduleTemplate]
    @IDSystem INT, @ID INT
AS
    DELETE FROM [scheduleTemplates].[ScheduleTemplates] WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        public DBUpdate_2446()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_SCHEDULE_TEMPLATES_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_SCHEDULE_TEMPLATE).Execute();
            connection.CreateQuery(SP_UPDATE_SCHEDULE_TEMPLATE).Execute();
            connection.CreateQuery(SP_DELETE_SCHEDULE_TEMPLATES_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_SCHEDULE_TEMPLATE).Execute();
        }
    }
}
