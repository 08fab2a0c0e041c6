/*
 * Builds a unique clustered index on scheduleTemplates.ScheduleTemplates over (IDSystem, ID). Rows
 * are then stored sorted by system and then by ID, and no two rows may share that pair, so
 * existing duplicate pairs make the statement fail.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(624, "Create the main index for the table ScheduleTemplates")]
    public class DBUpdate_624 : DBUpdateBase
    {
        private const string SQL_INDEX = @"CREATE UNIQUE CLUSTERED INDEX [IX_ScheduleTemplates_Main] ON [scheduleTemplates].[ScheduleTemplates] ([IDSystem], [ID])";

        public DBUpdate_624() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_INDEX).Execute();
        }
    }

    #endregion
}
