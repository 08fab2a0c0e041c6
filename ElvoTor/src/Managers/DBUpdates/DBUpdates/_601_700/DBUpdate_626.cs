/*
 * Defines the stored procedure that overwrites the name, notes, mode and data of one schedule
 * template, chosen by its system and ID.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 626. It runs one statement with no parameters; the procedure it defines belongs to the
    /// schema from step 622.
    /// </summary>
    [DBUpdateInformation(626, "Create the stored procedure [scheduleTemplates].[UpdateScheduleTemplate]")]
    public class DBUpdate_626 : DBUpdateBase
    {
        /// <summary>
        /// The WHERE clause matches the whole IDSystem and ID pair, so the unique index from step
        /// 624 lets at most one row change. If no row matches, nothing is updated and no error is
        /// raised.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [scheduleTemplates].[UpdateScheduleTemplate]
    @IDSystem INT, @ID INT, @ScheduleName NVARCHAR(50), @ScheduleNotes NVARCHAR(MAX), @ScheduleMode TINYINT, @ScheduleData VARBINARY(MAX)
AS
    UPDATE [scheduleTemplates].[ScheduleTemplates] SET [Name] = @ScheduleName, [Notes] = @ScheduleNotes, [ScheduleMode] = @ScheduleMode, [ScheduleData] = @ScheduleData WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        public DBUpdate_626() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
