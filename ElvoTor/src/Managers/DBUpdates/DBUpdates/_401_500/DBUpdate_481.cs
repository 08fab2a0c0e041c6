/*
 * Migration 481 adds an integer IDAuxElement column to [jobs].[jobs], which migration 482 then
 * lets [jobs].[CreateJob] fill.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(481, "Add field IDAuxElement to the Jobs Table")]
    public class DBUpdate_481 : DBUpdateBase
    {
        public DBUpdate_481()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // DEFAULT(0) gives existing jobs 0, so the column can be NOT NULL.
            int countRows = connection.CreateQuery("ALTER TABLE [jobs].[jobs] ADD [IDAuxElement] INTEGER DEFAULT(0) NOT NULL;").Execute();
        }
    }
}
