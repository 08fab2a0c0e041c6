/*
 * Defines the stored procedure that inserts one schedule template row, with one argument for each
 * of the six columns of the table from step 623.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 625. It runs one statement with no parameters; the procedure it defines belongs to the
    /// schema from step 622.
    /// </summary>
    [DBUpdateInformation(625, "Create the stored procedure [scheduleTemplates].[CreateScheduleTemplate]")]
    public class DBUpdate_625 : DBUpdateBase
    {
        /// <summary>
        /// VALUES pairs the arguments with IDSystem, ID, Name, Notes, ScheduleMode and ScheduleData
        /// by position. A NULL ScheduleMode fails because that column is NOT NULL. A second row
        /// with the same IDSystem and ID is rejected by the unique index from step 624.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [scheduleTemplates].[CreateScheduleTemplate]
    @IDSystem INT, @ID INT, @ScheduleName NVARCHAR(50), @ScheduleNotes NVARCHAR(MAX), @ScheduleMode TINYINT, @ScheduleData VARBINARY(MAX)
AS
    INSERT INTO [scheduleTemplates].[ScheduleTemplates] ([IDSystem], [ID], [Name], [Notes], [ScheduleMode], [ScheduleData]) VALUES (@IDSystem, @ID, @ScheduleName, @ScheduleNotes, @ScheduleMode, @ScheduleData);";

        public DBUpdate_625() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
