/*
 * Creates a stored procedure that returns the IDSystem, ID, Name, Notes, ScheduleMode and
 * ScheduleData columns of every schedule template in one system, ordered by ID. The filter and
 * sort follow the (IDSystem, ID) order of the clustered index from update 624. A system with no
 * templates gives an empty result set.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(627, "Create the stored procedure [scheduleTemplates].[GetScheduleTemplateBySystem]")]
    public class DBUpdate_627 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [scheduleTemplates].[GetScheduleTemplateBySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [Name], [Notes], [ScheduleMode], [ScheduleData] FROM [scheduleTemplates].[ScheduleTemplates] WHERE [IDSystem] = @IDSystem ORDER BY [ID];";

        public DBUpdate_627() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
