/*
 * Creates the ScheduleTemplates table in the schema from step 622 without any key; step 624 adds
 * the unique index on IDSystem and ID.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 623. It runs one statement with no parameters and reads nothing back.
    /// </summary>
    [DBUpdateInformation(623, "Create the table ScheduleTemplates")]
    public class DBUpdate_623 : DBUpdateBase
    {
        /// <summary>
        /// ScheduleMode becomes 0 when an insert leaves it out. Name holds at most 50 characters,
        /// while Notes and ScheduleData have no fixed limit.
        /// </summary>
        private const string SQL_TABLE = @"CREATE TABLE [scheduleTemplates].[ScheduleTemplates] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [Name] NVARCHAR(50) NULL, [Notes] NVARCHAR(MAX) NULL, [ScheduleMode] TINYINT NOT NULL DEFAULT (0), [ScheduleData] VARBINARY(MAX) NULL)";

        public DBUpdate_623() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_TABLE).Execute();
        }
    }

    #endregion
}
