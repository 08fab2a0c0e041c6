/*
 * Creates a stored procedure that deletes every schedule template whose IDSystem equals its one
 * argument. A system with no templates deletes nothing. Because the statement is a plain CREATE
 * PROCEDURE, running it when the procedure already exists raises an error.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(628, "Create the stored procedure [scheduleTemplates].[DeleteScheduleTemplatesBySystem]")]
    public class DBUpdate_628 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [scheduleTemplates].[DeleteScheduleTemplatesBySystem]
    @IDSystem INT
AS
    DELETE FROM [scheduleTemplates].[ScheduleTemplates] WHERE [IDSystem] = @IDSystem;";

        public DBUpdate_628() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
