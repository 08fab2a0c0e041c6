/*
 * Creates a stored procedure that deletes the schedule template matching both IDSystem and ID. The
 * unique index from update 624 covers those two columns, so at most one row can match, and a pair
 * with no match deletes nothing.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(629, "Create the stored procedure [scheduleTemplates].[DeleteScheduleTemplate]")]
    public class DBUpdate_629 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [scheduleTemplates].[DeleteScheduleTemplate]
    @IDSystem INT, @ID INT
AS
    DELETE FROM [scheduleTemplates].[ScheduleTemplates] WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        public DBUpdate_629() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
